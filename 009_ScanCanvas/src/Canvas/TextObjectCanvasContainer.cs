/*
 * Shows an editable text box on an unscaled canvas layer and turns what is typed into text
 * outlines. CreateTextBox either starts empty at a point or takes fonts, colours and scale from an
 * existing free form and hides that form. Both overloads go through ShowTextBox, which replaces
 * any previous box, stores the origin, enables hit testing and lays the box out through
 * OnSizeChanged. The TextPath property rebuilds text and format on each read, and the
 * GetGeometryString methods pass it to the geometry creator along with the stored origin. Init
 * turns hit testing off until ShowTextBox turns it back on.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using Rect = ScanCanvas.Structures.Rect;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// 文字入力用のキャンバス(拡大縮小しない層)。SCTextBox で入力させ、入力中の文字を輪郭にする
    /// </summary>
    public class TextObjectCanvasContainer : PanelWrapper, ITextObjectCanvasContainer
    {
        private readonly ITextGeometryCreator geometryCreator;
        private SCTextBox textBox;
        /// <summary>
        /// Point where the box was opened, in CanvasView coordinates; OnSizeChanged converts it to
        /// this panel each time, and the SVGText results reuse it as their origin.
        /// </summary>
        private DoublePoint origin;

        public ITextBoxProperty TextBoxProperty { get; } = new TextBoxProperty();
        public bool IsEditMode { get; set; }

        public bool IsCanvasEnable
        {
            get { return Container.IsHitTestVisible; }
            set { Container.IsHitTestVisible = value; }
        }

        public bool TextBoxVisibility
        {
            get { return textBox != null && textBox.Visibility == Visibility.Visible; }
        }

        public double ScaleX { get; private set; } = 1;
        public double ScaleY { get; private set; } = 1;

        /// <summary>
        /// 入力中の文字列と書式
        /// </summary>
        public TextPath TextPath
        {
            get
            {
                // Built anew on each read from the box's text (empty when no box exists) and the
                // current TextBoxProperty values, so changes to either appear at the next read.
                var p = TextBoxProperty;
                return new TextPath(textBox?.Text ?? "", p.FontName, p.FontStyle.WinFontStyle, p.FontWeight.WinFontWeight, p.FontSize, p.LetterSpacing, p.LetterSpacingUnit,
                    scaleX: ScaleX, scaleY: ScaleY, faceName: p.FontFaceName);
            }
        }

        public event SCRoutedEventHandler GotFocus;
        public event SCRoutedEventHandler LostFocus;

        public TextObjectCanvasContainer(System.Windows.Controls.Canvas canvas, ITextGeometryCreator geometryCreator)
            : base(canvas)
        {
            this.geometryCreator = geometryCreator;
        }

        public TextObjectCanvasContainer()
        {
            geometryCreator = new TextGeometryCreator();
        }

        protected override bool NeedEvent() { return false; }

        public void Init()
        {
            IsCanvasEnable = false;
        }

        /// <summary>
        /// キャンバス上の位置(x, y)に新しい文字の入力欄を出す
        /// </summary>
        public void CreateTextBox(double x, double y)
        {
            // A new box starts unstretched, so scale left from editing an earlier object does not
            // carry over.
            ScaleX = 1;
            ScaleY = 1;
            ShowTextBox(new DoublePoint(x, y), "");
        }

        /// <summary>
        /// 文字オブジェクトの文字を入力欄で直す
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
            TextBoxProperty.FillColor = freeForm.FillColor;
            TextBoxProperty.StrokeColor = freeForm.StrokeColor;
            // The cast truncates, so a stroke of 2.7 becomes 2.
            TextBoxProperty.StrokeThickness = (int)freeForm.StrokeThickness;
            ScaleX = textPath.ScaleX;
            ScaleY = textPath.ScaleY;
            // The object stays hidden while its text is edited; HideTextBox does not make it
            // visible again.
            freeForm.Visible = false;
            ShowTextBox(freeForm.ObjFrame.RotatedBounds.Rect.TopLeft, textPath.Text);
        }

        private void ShowTextBox(DoublePoint position, string text)
        {
            // Only one box exists at a time, so an open one is removed first.
            HideTextBox();
            origin = position;
            // Text and background are transparent, so only the caret shows; the TextChanged
            // handler forces a redraw on each edit.
            textBox = new SCTextBox
            {
                Container = this,
                Text = text,
                Foreground = Brushes.Transparent,
                Background = Brushes.Transparent,
                CaretBrush = Brushes.Black,
                AcceptsReturn = false,
            };
            textBox.GotFocus += (sender, e) => GotFocus?.Invoke(this, e);
            textBox.LostFocus += (sender, e) => LostFocus?.Invoke(this, e);
            textBox.TextChanged += (sender, e) => textBox.InvalidateVisual();
            IsCanvasEnable = true;
            // Called both before and after AddShape, so font, size and scale are set before the
            // box joins the panel and its position is set again once it is in it.
            OnSizeChanged();
            AddShape(textBox, 0, 0);
            OnSizeChanged();
            textBox.Focus();
        }

        public void HideTextBox()
        {
            if (textBox == null)
            {
                return;
            }
            // HideTextBox leaves IsCanvasEnable and any hidden free form as they are.
            RemoveShape(textBox);
            textBox = null;
        }

        /// <summary>
        /// 表示倍率や位置が変わったときに入力欄を合わせる
        /// </summary>
        public void OnSizeChanged()
        {
            // Without an owner there is no view scale or coordinate conversion, so the box keeps
            // its last layout.
            if (textBox == null || Owner == null)
            {
                return;
            }
            var scale = Owner.CanvasView.Scale;
            textBox.FontFamily = FontFamilyManager.GetFontFamily(TextBoxProperty.FontName ?? "");
            // Size follows the zoom, so 12 at scale 2 gives 24; the floor of 1 turns 12 at scale
            // 0.05 into 1 instead of 0.6.
            textBox.FontSize = Math.Max(1, TextBoxProperty.FontSize * scale);
            textBox.RenderTransform = new ScaleTransform(ScaleX, ScaleY);
            var position = Owner.CanvasView.ConvertPointTo(origin, this);
            MoveShape(textBox, position.X, position.Y);
        }

        public FormattedText CreateFormattedText(TextPath textPath, double scale)
        {
            // Uses the static TextGeometryCreator method, not the geometryCreator instance this
            // object holds.
            return TextGeometryCreator.CreateFormattedText(textPath, scale);
        }

        public SVGText GetGeometryString()
        {
            return new SVGText { Glyphs = GetGeometryString(TextPath, false), Origin = origin, FontName = geometryCreator.GeometryFontName };
        }

        public GlyphCollection GetGeometryString(TextPath textPath, bool excludeOverlap)
        {
            return geometryCreator.CreateGeometryString(textPath, Global.WindowsDefaultTextBoxFont);
        }

        public SVGText GetGeometryStringAndFontName(TextPath textPath)
        {
            var glyphs = GetGeometryString(textPath, false);
            // Falls back to the TextPath's font name when the creator reports none; the
            // parameterless overload has no such fallback.
            return new SVGText { Glyphs = glyphs, Origin = origin, FontName = geometryCreator.GeometryFontName ?? textPath.FontName };
        }

        /// <summary>
        /// 文字列を変えたとき、文字の原点を動かさないための輪郭の左上のずれ(倍率と回転を含む)
        /// </summary>
        public DoublePoint CalcTextObjectOffset(TextPath oldTextPath, TextPath newTextPath, double angle, double textScaleX, double textScaleY)
        {
            var oldGlyphs = GetGeometryString(oldTextPath, false);
            var newGlyphs = GetGeometryString(newTextPath, false);
            // If either text yields no glyph collection, the offset is zero.
            if (oldGlyphs == null || newGlyphs == null)
            {
                return new DoublePoint();
            }
            // Aggregate without a seed needs at least one figure and throws
            // InvalidOperationException on an empty sequence.
            var oldBounds = oldGlyphs.Figures.Select(f => f.GetBounds()).Aggregate(Rect.Union);
            var newBounds = newGlyphs.Figures.Select(f => f.GetBounds()).Aggregate(Rect.Union);
            // Example: old bounds left 10, top 5, and new left 14, top 3, with scales 2 and 1.5,
            // give (8, -3); with angle 0 the rotation leaves it unchanged.
            var offset = new DoublePoint((newBounds.Left - oldBounds.Left) * textScaleX, (newBounds.Top - oldBounds.Top) * textScaleY);
            return offset.RotateAround(angle, new DoublePoint());
        }
    }
}
