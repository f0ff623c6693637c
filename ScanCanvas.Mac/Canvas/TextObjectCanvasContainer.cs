/*
 * Manages the text entry layer. While edit mode or canvas input is on, the layer takes left clicks
 * and passes each release to the engine's text manager, which may call CreateTextBox to place an
 * NSTextField at a point. Editing an existing text object copies its font settings and scale into
 * TextBoxProperty, hides the object and opens the field at its top-left corner. The field's text
 * and TextBoxProperty together form a TextPath, which the engine's geometry creator turns into
 * glyph outlines. GotFocus is raised when a field opens, and LostFocus when its editing ends.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.Text;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// 文字の入力の層：入力中はクリックを受け、その位置に入力欄（NSTextField）を出し、入力を終えるとアウトラインにする
    /// </summary>
    public class TextObjectCanvasContainer : PanelWrapper, ITextObjectCanvasContainer
    {
        private NSTextField mTextBox;
        private DoublePoint mTextBoxPosition;
        private bool mIsEditMode;
        private bool mIsCanvasEnable;

        public ITextBoxProperty TextBoxProperty { get; } = new TextBoxProperty();

        public bool IsEditMode
        {
            get { return mIsEditMode; }
            // Both flags feed UpdateHits, so setting either one changes whether empty areas of
            // this layer take the mouse.
            set { mIsEditMode = value; UpdateHits(); }
        }

        public bool IsCanvasEnable
        {
            get { return mIsCanvasEnable; }
            set { mIsCanvasEnable = value; UpdateHits(); }
        }

        public bool TextBoxVisibility => mTextBox != null && !mTextBox.Hidden;

        public double ScaleX { get; private set; } = 1;

        public double ScaleY { get; private set; } = 1;

        public event SCRoutedEventHandler GotFocus;
        public event SCRoutedEventHandler LostFocus;

        private ITextGeometryCreator Creator => Owner.Owner.TextGeometryCreator;

        /// <summary>
        /// 入力欄の文字と書式
        /// </summary>
        public TextPath TextPath
        {
            get
            {
                var p = TextBoxProperty;
                return new TextPath(mTextBox?.StringValue ?? string.Empty, p.FontName, p.FontStyle.WinFontStyle, p.FontWeight.WinFontWeight, p.FontSize, p.LetterSpacing, p.LetterSpacingUnit, scaleX: ScaleX, scaleY: ScaleY, faceName: p.FontFaceName);
            }
        }

        public void Init()
        {
            // Applies the current flags to the view, since setting them earlier had no effect
            // while View was null.
            UpdateHits();
        }

        private void UpdateHits()
        {
            if (View != null)
            {
                View.HitsWithoutBackground = mIsEditMode || mIsCanvasEnable;
            }
        }

        protected override bool OnMouse(NSEvent e)
        {
            // With both flags off, the event goes to the base handling unchanged.
            if (!(mIsEditMode || mIsCanvasEnable))
            {
                return base.OnMouse(e);
            }
            if (e.Type == NSEventType.LeftMouseUp)
            {
                Owner.Owner.TextObjectCanvasManager.CanvasMouseUp(this, MouseDevice.CreateMouseArgs(Owner.Owner, View, e));
            }
            // Returns true only for left press and release; drags and other event types return
            // false.
            return e.Type == NSEventType.LeftMouseDown || e.Type == NSEventType.LeftMouseUp;
        }

        public void CreateTextBox(double x, double y)
        {
            // A new field resets the scale to 1, so a previously edited object's scale does not
            // carry over.
            ScaleX = 1;
            ScaleY = 1;
            ShowTextBox(x, y, string.Empty);
        }

        /// <summary>
        /// 文字オブジェクトの編集：その位置・文字・書式で入力欄を出す
        /// </summary>
        public void CreateTextBox(IFreeForm freeForm)
        {
            var textPath = freeForm.TextPath;
            TextBoxProperty.FontName = textPath.FontName;
            TextBoxProperty.FontStyle = textPath.FontStyle;
            TextBoxProperty.FontWeight = textPath.FontWeight;
            TextBoxProperty.FontSize = textPath.FontSize;
            TextBoxProperty.LetterSpacing = textPath.LetterSpacing;
            TextBoxProperty.LetterSpacingUnit = textPath.LetterSpacingUnit;
            TextBoxProperty.FontFaceName = textPath.FontFaceName;
            ScaleX = textPath.ScaleX;
            ScaleY = textPath.ScaleY;
            // The top-left of the object's rotated bounds is converted from canvas-view
            // coordinates into this layer's.
            var topLeft = Owner.CanvasView.ConvertPointTo(freeForm.ObjFrame.RotatedBounds.Rect.TopLeft, this);
            // The object is hidden so that only the field shows while editing.
            freeForm.Visible = false;
            ShowTextBox(topLeft.X, topLeft.Y, textPath.Text);
        }

        private void ShowTextBox(double x, double y, string text)
        {
            // Only one field exists at a time; any previous field is removed first.
            HideTextBox();
            mTextBoxPosition = new DoublePoint(x, y);
            // The SC font size is converted to pixels and scaled by the zoom. Example: 20 pixels
            // at ScalePercent 150 gives 30.
            var size = UnitConverter.SCToPixel(TextBoxProperty.FontSize) * Owner.ScalePercent / 100;
            // The field is 200 wide and 1.5 times the font size tall. If the named font is not
            // found, the system font is used; sizes below 1 are raised to 1.
            mTextBox = new NSTextField(new CGRect(0, 0, 200, size * 1.5))
            {
                StringValue = text,
                Font = NSFont.FromFontName(TextBoxProperty.FontName ?? string.Empty, (nfloat)Math.Max(1, size)) ?? NSFont.SystemFontOfSize((nfloat)Math.Max(1, size)),
                TextColor = TextBoxProperty.FillColor.ToNSColor(),
            };
            mTextBox.EditingEnded += TextBoxEditingEnded;
            AddShape(mTextBox, x, y);
            // Window is null when the field is not in a window, and in that case focus does not
            // move.
            mTextBox.Window?.MakeFirstResponder(mTextBox);
            GotFocus?.Invoke(this, EventArgs.Empty);
        }

        private void TextBoxEditingEnded(object sender, EventArgs e)
        {
            LostFocus?.Invoke(this, EventArgs.Empty);
        }

        public void HideTextBox()
        {
            if (mTextBox != null)
            {
                // Unsubscribing first keeps a removed field from raising LostFocus later.
                mTextBox.EditingEnded -= TextBoxEditingEnded;
                RemoveShape(mTextBox);
                mTextBox = null;
            }
        }

        /// <summary>
        /// 入力欄の文字のアウトラインと、入力欄の位置（キャンバスの座標）
        /// </summary>
        public SVGText GetGeometryString()
        {
            // The text is empty when no field is open. Origin is the field's stored position
            // converted into canvas-view coordinates.
            var textPath = TextPath;
            return new SVGText
            {
                Glyphs = Creator.CreateGeometryString(textPath, Global.MacDefaultFontName),
                Origin = ConvertPointTo(mTextBoxPosition, Owner.CanvasView),
                FontName = Creator.GeometryFontName,
            };
        }

        public GlyphCollection GetGeometryString(TextPath textPath, bool excludeOverlap)
        {
            return Creator.CreateGeometryString(textPath, Global.MacDefaultFontName);
        }

        public SVGText GetGeometryStringAndFontName(TextPath textPath)
        {
            return new SVGText
            {
                Glyphs = Creator.CreateGeometryString(textPath, Global.MacDefaultFontName),
                FontName = Creator.GeometryFontName,
            };
        }

        public void OnSizeChanged()
        {
            // A size change only calls the layer's Update; the open field is left as it is.
            Update();
        }

        /// <summary>
        /// 書式を変えてアウトラインにしたとき、字形の左上がずれる量（拡縮・回転を当てたもの）
        /// </summary>
        public DoublePoint CalcTextObjectOffset(TextPath oldTextPath, TextPath newTextPath, double angle, double textScaleX, double textScaleY)
        {
            // Returns the top-left of the union of all glyph figure bounds; a null result counts
            // as (0,0).
            Func<TextPath, DoublePoint> topLeft = t =>
            {
                var glyphs = GetGeometryString(t, false);
                return glyphs == null ? new DoublePoint() : glyphs.Figures.Select(f => f.GetBounds()).Aggregate(Rect.Union).TopLeft;
            };
            var o = topLeft(oldTextPath);
            var n = topLeft(newTextPath);
            // The difference is scaled and then rotated about (0,0) by angle. Example: a shift of
            // (2,0) with textScaleX 3 gives (6,0) before rotation.
            var offset = new DoublePoint((n.X - o.X) * textScaleX, (n.Y - o.Y) * textScaleY);
            return offset.RotateAround(angle, new DoublePoint(0, 0));
        }
    }
}
