/*
 * Draws a horizontal or vertical ruler into its own child canvas, which is hosted on the ruler
 * canvas. It has a background bar, a bound line, and tick marks with number labels. Draw removes
 * the old ticks, derives the visible range from the scroll offset and the canvas origin, chooses
 * tick heights and spacing from the unit, and calls DrawSub twice to walk outward from the origin
 * in both directions. Setting Unit, IndicaterPositionForVertical or Scale redraws at once;
 * BackColor is only stored. The vertical ruler is the same horizontal drawing, rotated and flipped
 * as a whole.
 */
using UnitConverter = ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

#pragma warning disable CS1591

namespace ScanCanvas.Canvas
{
    public class Ruler
    {
        public static readonly FontWeight RULER_FONT_WEIGHT = FontWeights.Bold;

        public const long RULER_BACK_COLOR = 0xff7c8dc4;
        public const long RULER_BOUND_LINE_COLOR = 0xff6471a3;

        public const long RULER_SCALE_MARK_COLOR = 0xffd3dbf0;
        public const int RULER_HEIGHT = 15;
        public const int RULER_BOUND_LINE_HEIGHT = 1;
        public const int RULER_ALL_HEIGHT = RULER_HEIGHT + RULER_BOUND_LINE_HEIGHT;
        public const int RULER_MARGIN = 16;
        public const int RULER_SCALE_WIDTH = 1;
        public const int RULER_SCALE_HEIGHT = 14;
        public const int RULER_SCALE_HALF_HEIGHT = 6;
        public const int RULER_SCALE_QUARTER_HEIGHT = 3;
        /// <summary>
        /// Tick spacing comes from RULER_SCALE_HALF_SPACE_MM for millimetres and
        /// RULER_SCALE_QUARTER_SPACE_INCH for inches, each multiplied by mScale and the zoom
        /// percent.
        /// </summary>
        public const int RULER_SCALE_SPACE_MM = 10;
        public const int RULER_SCALE_HALF_SPACE_MM = 5;
        public const int RULER_SCALE_QUARTER_SPACE_MM = -1;
        public const double RULER_SCALE_SPACE_INCH = 1.0;
        public const double RULER_SCALE_HALF_SPACE_INCH = 0.5;
        public const double RULER_SCALE_QUARTER_SPACE_INCH = 0.125;

        public const long RULER_FONT_COLOR = 0xffffff;
        public const int RULER_FONT_SIZE = 9;

        public const int RULER_SCALE_TEXT_MARGIN = 3;

        public enum RulerType
        {
            horizontal, vertical,
        }

        private long mBackColor;
        private UnitConverter.Unit mUnit;
        private RulerIndicaterPosition mRulerIndicaterPosition;
        /// <summary>
        /// Multiplies both the tick spacing and the step between label numbers, so a scale of 2
        /// labels 0, 2, 4 at twice the distance.
        /// </summary>
        private int mScale;

        private RulerType mType;

        private ICanvasManager mCanvasManager;
        private ICanvasBack mCanvasBack;
        private IShapeOperatorCanvas mCanvasRuler;
        private PanelWrapper mCanvas;
        private Rectangle mBack;
        private Rectangle mBorder;
        /// <summary>
        /// Holds only the ticks and labels, so Clear can remove them and leave the background and
        /// bound line in place.
        /// </summary>
        private List<UIElement> mElements;

        public long BackColor
        {
            get
            {
                return mBackColor;
            }
            set
            {
                mBackColor = value;
            }
        }

        public UnitConverter.Unit Unit
        {
            get
            {
                return mUnit;
            }
            set
            {
                mUnit = value;
                Draw();
            }
        }

        public RulerIndicaterPosition IndicaterPositionForVertical
        {
            get
            {
                return mRulerIndicaterPosition;
            }
            set
            {
                mRulerIndicaterPosition = value;

                Draw();
            }
        }

        public int Scale
        {
            get
            {
                return mScale;
            }
            set
            {
                mScale = value;
                Draw();
            }
        }

        public Ruler(
            IShapeOperatorCanvas canvasRuler,
            CanvasBack canvas,
            RulerType type)
        {
            mType = type;
            mCanvasRuler = canvasRuler;
            mCanvasBack = canvas;
            mCanvasManager = mCanvasBack.Owner;

            mCanvas = new PanelWrapper(new System.Windows.Controls.Canvas());
            mCanvasRuler.AddShape(mCanvas.Container, 0, 0);
            mUnit = UnitConverter.Unit.MM;
            mScale = 1;

            Init();
            Draw();
        }

        private void Init()
        {
            ClearRects();
            mElements = new List<UIElement>();
            mBack = new Rectangle()
            {
                Width = 0,
                Height = RULER_HEIGHT,
                Fill = RULER_BACK_COLOR.ToBrush(),
                Stroke = null
            };
            mBorder = new Rectangle()
            {
                Width = 0,
                Height = RULER_BOUND_LINE_HEIGHT,
                Fill = RULER_BOUND_LINE_COLOR.ToBrush(),
                Stroke = null
            };
            mCanvas.AddShape(mBack, 0, 0);
            // The bound line sits just below the 15-pixel bar and starts after the 16-pixel
            // margin, which is why Draw makes it RULER_MARGIN shorter.
            mCanvas.AddShape(mBorder, RULER_MARGIN, mBack.Height);
        }

        public void Clear()
        {
            foreach (var elem in mElements)
            {
                mCanvas.RemoveShape(elem);
            }
            mElements.Clear();
        }

        /// <summary>
        /// Fills a RULER_MARGIN-sized square at the origin of the ruler canvas in the ruler
        /// background colour. Remove takes it off that canvas again.
        /// </summary>
        public class RulerCross : UIElement
        {
            Rectangle mCross;
            IShapeOperatorCanvas mCanvasRuler;

            public RulerCross(IShapeOperatorCanvas canvasRuler)
            {
                mCanvasRuler = canvasRuler;

                mCross = new Rectangle()
                {
                    Width = RULER_MARGIN,
                    Height = RULER_MARGIN,
                    Fill = RULER_BACK_COLOR.ToBrush(),
                    Stroke = null
                };
                canvasRuler.AddShape(mCross, 0, 0);
            }
            public void Remove()
            {
                mCanvasRuler.RemoveShape(mCross);
                mCross = null;
            }
        }

        private void ClearRects()
        {
            mCanvas.RemoveShape(mBack);
            mCanvas.RemoveShape(mBorder);
        }

        public void Remove()
        {
            Clear();
            ClearRects();
            mBack = null;
            mBorder = null;
        }

        /// <summary>
        /// Walks tick positions from 0 by delta, which is negative on the second call. It stops as
        /// soon as pos leaves [min, max], so nothing is drawn when 0 itself lies outside that
        /// range. cnt2 counts ticks to pick their height, and cnt is the label number, raised by
        /// mScale for each labelled tick.
        /// </summary>
        private void DrawSub(double org, double min, double max, double delta,
            double div1, double div2, int h1, int h2, int h3)
        {
            int cnt = 0;
            int cnt2 = 0;
            for (double pos = 0; min <= pos && pos <= max; pos += delta)
            {
                TextBlock text = null;

                bool isText = false;
                long lineHeight = h3;

                // For millimetres div1 = 2 and div2 = 1, so every second tick (10 mm) is long and
                // labelled and the rest are half height. For inches div1 = 8 and div2 = 4, so
                // 1-inch ticks are long, 1/2-inch ticks are half height, and 1/8-inch ticks are
                // quarter height.
                if (cnt2 % div1 == 0)
                {
                    lineHeight = h1;
                    isText = true;
                }
                else if (cnt2 % div2 == 0)
                {
                    lineHeight = h2;
                }

                // pos is scaled by a fixed factor below 1 before the origin offset is added, so on
                // screen the ticks land slightly closer together than delta.
                double ptx = org + pos * 0.953000009059906;
                // Ticks are bottom-aligned on the 15-pixel bar: a 14-pixel tick starts at y = 1, a
                // 3-pixel one at y = 12.
                double pty = RULER_HEIGHT - lineHeight;
                cnt2++;

                var rect = new Rectangle()
                {
                    Width = RULER_SCALE_WIDTH,
                    Height = lineHeight,
                    Fill = RULER_SCALE_MARK_COLOR.ToBrush()
                };
                mElements.Add(rect);
                mCanvas.AddShape(rect, ptx, pty);

                if (isText)
                {
                    string str = cnt.ToString();
                    text = new TextBlock()
                    {
                        Text = str,
                        FontSize = RULER_FONT_SIZE,
                        FontWeight = RULER_FONT_WEIGHT,
                        Background = null,
                        Foreground = RULER_SCALE_MARK_COLOR.ToBrush()
                    };

                    TextOptions.SetTextFormattingMode(text, TextFormattingMode.Display);
                    TextOptions.SetTextRenderingMode(text, TextRenderingMode.ClearType);
                    // Labels count up from 0 on both sides of the origin, because each DrawSub
                    // call starts its own cnt.
                    cnt += mScale;

                    double txX = ptx + RULER_SCALE_TEXT_MARGIN;
                    if (mType == RulerType.vertical)
                    {
                        TransformGroup TransformationGroup = new TransformGroup();
                        // The mirror flip cancels the horizontal flip applied to the whole
                        // container in Draw, so digits don't read reversed. The zero rotation has
                        // no effect.
                        TransformationGroup.Children.Add(new ScaleTransform(-1, 1));
                        TransformationGroup.Children.Add(new RotateTransform(0));
                        text.RenderTransformOrigin = new Point(0.5, 0.5);
                        text.RenderTransform = TransformationGroup;
                        var len = str.Length;
                        len -= (len == 1) ? 1 : 0;    // 1 の場合、幅が 3 -> 0 になるため。

                        if (mRulerIndicaterPosition == RulerIndicaterPosition.Left)
                        {
                            // The label is moved to the left of its tick. For "12", len is 2,
                            // giving ptx − 14; for "5", len drops to 0, giving ptx − 8.
                            txX = ptx - 9 - RULER_SCALE_TEXT_MARGIN * len + 1;	// ptx - 9 - 3 * len + 1
                        }
                    }

                    mElements.Add(text);
                    mCanvas.AddShape(text, txX, 0);
                }
            }
        }

        public void Draw()
        {
            Clear();

            double wWidth = mCanvasManager.ScrollView.PhysicalWorkAreaWidth;
            double wHeight = mCanvasManager.ScrollView.PhysicalWorkAreaHeight;

            DoublePoint pt1 = mCanvasManager.ScrollView.Position;
            DoublePoint op = mCanvasBack.OriginOfPixel;

            // Start of the visible range relative to the origin: the scroll offset and the origin
            // pixel are subtracted, and the margin the ruler begins after is added back.
            double stx = -pt1.X - op.X + RULER_MARGIN;
            double len = wWidth;

            if (mType == RulerType.vertical)
            {
                stx = -pt1.Y - op.Y + RULER_MARGIN;
                len = wHeight;
            }

            // With no room beyond the margin the ruler keeps only the background and bound line.
            // The ticks are already gone, removed by Clear above.
            if (len <= RULER_MARGIN)
            {
                return;
            }

            mBack.Width = len;
            mBorder.Width = len - RULER_MARGIN;

            if (mType == RulerType.vertical)
            {
                TransformGroup transformGroup = new TransformGroup();
                // Rotates the horizontal drawing by 90° about (0, RULER_MARGIN), mirrors it, and
                // shifts it by the margin so it runs down the left edge. A fresh group replaces
                // the old one on every Draw.
                transformGroup.Children.Add(new RotateTransform(90, 0, RULER_MARGIN));
                transformGroup.Children.Add(new ScaleTransform(-1, 1));
                transformGroup.Children.Add(new TranslateTransform(RULER_MARGIN, -RULER_MARGIN));
                mCanvas.Container.RenderTransform = transformGroup;
            }

            int size1 = 0;
            int size2 = 0;
            int size3 = 0;
            // These defaults serve inches, because the switch does not set them in that case. For
            // any unit other than MM or Inch, all tick heights stay 0.
            double unit = 8;
            double unit2 = 4;

            switch (mUnit)
            {
                case UnitConverter.Unit.MM:
                    size1 = RULER_SCALE_HEIGHT;
                    size2 = RULER_SCALE_HALF_HEIGHT;
                    size3 = RULER_SCALE_HALF_HEIGHT;

                    // Integer divisions: 10 / 5 = 2 and 5 / 5 = 1, which give the tick classes
                    // used in DrawSub.
                    unit = 10 / 5;
                    unit2 = 5 / 5;
                    break;

                case UnitConverter.Unit.Inch:
                    size1 = RULER_SCALE_HEIGHT;
                    size2 = RULER_SCALE_HALF_HEIGHT;
                    size3 = RULER_SCALE_QUARTER_HEIGHT;
                    break;
            }

            var bpt = (mType == RulerType.horizontal) ? op.X : op.Y;
            var max1 = ((mType == RulerType.horizontal) ? wWidth : wHeight) - bpt;
            // max1 is how far the work area reaches past the origin, clamped to 0 when the origin
            // is beyond its far edge.
            max1 = Math.Max(max1, 0);

            var delta = UnitConverter.InchToPixel(RULER_SCALE_QUARTER_SPACE_INCH * mScale);
            if (mUnit == UnitConverter.Unit.MM)
            {
                delta = UnitConverter.MMToPixel(RULER_SCALE_HALF_SPACE_MM * mScale);
            }

            // Spacing follows the zoom: at 200 %, the 5 mm step becomes twice as many pixels.
            delta *= mCanvasManager.ScalePercent / 100;
            DrawSub(bpt, stx, max1, delta, unit, unit2, size1, size2, size3);
            DrawSub(bpt, stx, max1, -delta, unit, unit2, size1, size2, size3);

            return;
        }
    }
}
