/*
 * Builds the back layer of the canvas: the paper rectangle with its border, an optional grid,
 * background images and an ink layer for image tracing as subviews of this panel, plus the
 * cut-area outline and alignment marks in a separate align-mark panel. The parameterless
 * CreateBackFactors is the central rebuild; the style and visibility setters and ScaleChanged call
 * it, and it clears every subview except the ink layer, resizes the panel to the paper plus room
 * for objects hanging off it, and re-adds everything offset by the paper's position. Nothing
 * beyond clearing happens until CreateBackFactors(type, freeSize) has set mCurrentSizeInfo. Images
 * and the ink layer added between rebuilds are placed with the Margin left by the last rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.ImageTrace;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using SkiaSharp;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// キャンバスの背面：用紙（マット）の矩形と枠、切り抜き範囲、グリッド、アラインマーク、背景画像、画像トレースの描き込み
    /// </summary>
    public class CanvasBack : PanelWrapper, ICanvasBack
    {
        /// <summary>
        /// Default mat margins in SC units, used by the three-argument AddMat and by GetMatBackSize
        /// when no margin is registered for a mat type.
        /// </summary>
        public static double MAT_MARGIN_X => UnitConverter.MMToSC(41.5);
        public static double MAT_MARGIN_Y => UnitConverter.MMToSC(111.0);

        /// <summary>
        /// Colour of the dashed cut-area line; it is drawn over a solid white line of the same
        /// path.
        /// </summary>
        private const long LINE_COLOR = 0xffff0000;
        private long mBackColor = 0xffffffff;
        /// <summary>
        /// Null until CreateBackFactors(type, freeSize) runs; while null, a rebuild only clears the
        /// panels.
        /// </summary>
        private CanvasSizeInfo mCurrentSizeInfo;
        private bool mCutAreaVisible = true;
        /// <summary>
        /// When null, StrokeThickness falls back to the owner's one-pixel width.
        /// </summary>
        private double? customStrokeThickness;
        private bool mBorderVisible = true;
        private long mBorderColor = 0xff0000ff;
        private CanvasBackLineType mBorderType;
        private CanvasBackLineType mGridType = CanvasBackLineType.Dash;
        private bool mGridVisible;
        private long mGridColor = 0xffcccccc;
        private double mGridSize = UnitConverter.MMToSC(10);
        private bool mMatVisible = true;
        private bool mAlignMarkVisible;
        private PanelWrapper mCanvasAlignMark;
        /// <summary>
        /// Margins per mat type in SC units, filled by AddMat; a later AddMat for the same type
        /// replaces the entry.
        /// </summary>
        private readonly Dictionary<CanvasMatType, DoubleSize> mMatMargins = new Dictionary<CanvasMatType, DoubleSize>();
        /// <summary>
        /// Kept so that each rebuild, which removes all subviews, can re-add every background
        /// image.
        /// </summary>
        private readonly List<BackgroundImageData> imageList = new List<BackgroundImageData>();
        private SCLShapeView mBack;
        private InkCanvas mInkCanvas;

        /// <summary>
        /// Gives CanvasSizeInfo.None instead of null before the first sized rebuild.
        /// </summary>
        public CanvasSizeInfo CurrentSizeInfo => mCurrentSizeInfo ?? CanvasSizeInfo.None;

        /// <summary>
        /// Extra room on each side of the paper, the same on left and right (and on top and
        /// bottom), set by each rebuild.
        /// </summary>
        protected DoublePoint CanvasMargin { get; private set; }
        public Rect WorkArea { get; private set; }
        public Rect WorkAreaFromCanvasOrigin => WorkArea;
        public PathSegmentCollection WorkAreaGeometry => Owner.WorkAreaGeometry;
        public Rect CanvasArea { get; private set; }
        public DoubleSize Margin { get; private set; }

        /// <summary>
        /// Each of these setters stores the value and rebuilds the whole back at once, so setting
        /// several properties in a row rebuilds once per property.
        /// </summary>
        public bool GridVisible { get { return mGridVisible; } set { mGridVisible = value; CreateBackFactors(); } }
        public bool CutAreaVisible { get { return mCutAreaVisible; } set { mCutAreaVisible = value; CreateBackFactors(); } }
        public bool MatVisible { get { return mMatVisible; } set { mMatVisible = value; CreateBackFactors(); } }
        public bool AlignMarkVisible { get { return mAlignMarkVisible; } set { mAlignMarkVisible = value; CreateBackFactors(); } }
        public bool AlignMarkActuallyVisible => mAlignMarkVisible;
        public long GridColor { get { return mGridColor; } set { mGridColor = value; CreateBackFactors(); } }
        public bool BorderVisible { get { return mBorderVisible; } set { mBorderVisible = value; CreateBackFactors(); } }
        public long BorderColor { get { return mBorderColor; } set { mBorderColor = value; CreateBackFactors(); } }
        public long BackColor { get { return mBackColor; } set { mBackColor = value; CreateBackFactors(); } }
        public CanvasBackLineType BorderType { get { return mBorderType; } set { mBorderType = value; CreateBackFactors(); } }
        public CanvasBackLineType GridType { get { return mGridType; } set { mGridType = value; CreateBackFactors(); } }
        public double StrokeThickness => customStrokeThickness ?? Owner.OnePixel;
        /// <summary>
        /// Write-only; assigning null goes back to the one-pixel default.
        /// </summary>
        public double? CustomStrokeThickness { set { customStrokeThickness = value; CreateBackFactors(); } }
        public double GridSize { get { return mGridSize; } set { mGridSize = value; CreateBackFactors(); } }
        public Unit GridSizeUnit { get; set; }

        /// <summary>
        /// The unit is only recorded for display; the size itself is stored in SC units, and
        /// assigning GridSize triggers the rebuild.
        /// </summary>
        public void SetGridSize(double size, Unit unit)
        {
            GridSizeUnit = unit;
            GridSize = UnitConverter.ToSC(size, unit);
        }

        public CanvasMatType Type { get; set; }

        public bool RulerVisible { get; set; }
        public Unit RulerUnit { get; set; } = Unit.mm;
        public RulerIndicaterPosition RulerIndicaterPositionForVertical { get; set; }
        public int RulerScale { get; set; } = 1;

        public DoublePoint TopLeft => ScreenPos;
        /// <summary>
        /// 用紙の左上の、スクロールの表示域での位置（ピクセル）
        /// </summary>
        public DoublePoint OriginOfPixel
        {
            // Takes the paper's top-left in this panel's coordinates, converts it into the canvas
            // root's coordinates and subtracts the scroll position; gives (0, 0) while CanvasArea
            // is still unset.
            get
            {
                if (CanvasArea == null) { return new DoublePoint(); }
                var p = ConvertPointTo(CanvasArea.TopLeft, Owner.CanvasRoot);
                var scroll = Owner.ScrollView.Position;
                return new DoublePoint(p.X - scroll.X, p.Y - scroll.Y);
            }
        }
        public DoublePoint DistanceFromOrigin => new DoublePoint(0, 0);

        /// <summary>
        /// True only if the mat is shown and the current mat type has a positive width.
        /// </summary>
        public bool MatEnabled => mMatVisible && GetMatSize(Type).W > 0;

        protected override bool NeedEvent() { return false; }

        /// <summary>
        /// The grid size itself already defaults to 10 mm in SC units, so this only sets the
        /// matching unit.
        /// </summary>
        public void Init()
        {
            GridSizeUnit = Unit.mm;
        }

        /// <summary>
        /// Shapes take their stroke thickness when they are created, so a scale change has to
        /// rebuild them; the align-mark panel is given the same scale first.
        /// </summary>
        protected override void ScaleChanged()
        {
            if (mCanvasAlignMark != null)
            {
                mCanvasAlignMark.Scale = Scale;
            }
            CreateBackFactors();
        }

        /// <summary>
        /// Values from CanvasSizeInfo are in millimetres.
        /// </summary>
        private static double ToSC(double value) => UnitConverter.ToSC(value, Unit.mm);

        /// <summary>
        /// A null stroke or fill gives a null colour, so that part of the shape is left unpainted.
        /// </summary>
        private SCLShapeView Shape(SKPath path, long? stroke, long? fill, double[] dash = null)
        {
            return new SCLShapeView { Path = path, Stroke = stroke?.ToNSColor(), Fill = fill?.ToNSColor(), StrokeThickness = StrokeThickness, StrokeDashArray = dash };
        }

        /// <summary>
        /// 用紙の大きさ（と図形のはみ出し）から背面を作り直す
        /// </summary>
        private void CreateBackFactors()
        {
            // Setters can run before the panel is attached; nothing is built until both the view
            // and the owner exist.
            if (View == null || Owner == null)
            {
                return;
            }
            // The ink layer is kept so that traced strokes survive a rebuild; it is re-added
            // further down.
            foreach (var child in View.Subviews.Where(v => v != mInkCanvas))
            {
                child.RemoveFromSuperview();
            }
            // With no align-mark panel this iterates over an empty array.
            foreach (var child in mCanvasAlignMark?.View.Subviews ?? new NSView[0])
            {
                child.RemoveFromSuperview();
            }
            // Alpha zero: the panel itself is transparent and only the shapes added below are
            // visible.
            this.Color = 0x00ffffff;
            if (mCurrentSizeInfo == null)
            {
                return;
            }

            // 紙の外径と、図形のはみ出し分の余白
            var father = ToSC(mCurrentSizeInfo.AllWidth);
            var fatherh = ToSC(mCurrentSizeInfo.AllHeight);
            // The bounds start as the paper rectangle and grow to take in every object's rotated
            // bounds.
            double minX = 0, minY = 0, maxX = father, maxY = fatherh;
            // 16 mm of padding, kept on an axis only if some object reaches past the paper on that
            // axis.
            var marginX = ToSC(16);
            var marginY = marginX;
            Owner.Owner.GetAllObjects(obj =>
            {
                var r = obj.ObjFrame.RotatedBounds.Rect;
                minX = Math.Min(minX, r.Left);
                minY = Math.Min(minY, r.Top);
                maxX = Math.Max(maxX, r.Right);
                maxY = Math.Max(maxY, r.Bottom);
            });
            // Rounding keeps tiny overhangs from adding padding: with a 300-wide paper and an
            // object ending at 300.4, both values round to 300, so marginX becomes 0.
            if (minX >= 0 && Math.Round(maxX) <= Math.Round(father)) marginX = 0;
            if (minY >= 0 && Math.Round(maxY) <= Math.Round(fatherh)) marginY = 0;
            // Each axis takes the larger overhang of its two sides plus the padding, used on both
            // sides: on a 300-wide paper with an object spanning -20 to 310, this gives max(20,
            // 10) + 16 = 36, so the panel below becomes 372 wide.
            CanvasMargin = new DoublePoint(Math.Max(Math.Abs(minX), maxX - father) + marginX, Math.Max(Math.Abs(minY), maxY - fatherh) + marginY);

            this.Width = father + CanvasMargin.X * 2;
            this.Height = fatherh + CanvasMargin.Y * 2;
            // The align-mark panel is kept the same size so that shapes in both panels share
            // coordinates.
            if (mCanvasAlignMark != null)
            {
                mCanvasAlignMark.Width = this.Width;
                mCanvasAlignMark.Height = this.Height;
            }

            var pos = this.Pos;
            // x and y are the paper's offset inside this panel, worked out from this panel's
            // position and the canvas view's position.
            var x = -pos.X + Owner.CanvasView.X;
            var y = -pos.Y + Owner.CanvasView.Y;
            // In mat-manager mode the paper is shifted further up and to the left by the size
            // info's left and top margins.
            if (Owner.Owner.IsMatManager)
            {
                x -= ToSC(mCurrentSizeInfo.MarginLeft);
                y -= ToSC(mCurrentSizeInfo.MarginTop);
            }
            // Stored so that DrawImage and CreateInkCanvas can place their views between rebuilds.
            this.Margin = new DoubleSize(x, y);
            CanvasArea = new Rect(x, y, father, fatherh);
            WorkArea = WorkAreaGeometry.GetBounds();

            // 用紙
            var dash = mBorderType == CanvasBackLineType.Dash ? new[] { 2.0, 2.0 } : null;
            // The border is left out by passing a null stroke when it is hidden; the fill with the
            // back colour is always drawn.
            mBack = Shape(new Rect(0, 0, father, fatherh).ToSKPath(), mBorderVisible ? mBorderColor : (long?)null, mBackColor, dash);
            AddShape(mBack, x, y);

            // グリッド
            if (mGridVisible && mGridSize > 0)
            {
                var grid = new SKPath();
                // Lines start one step in and stop before the paper's edge, so none is drawn on
                // the border: with a width of 100 and a step of 30, lines are drawn at 30, 60 and
                // 90.
                for (var gx = mGridSize; gx < father; gx += mGridSize) { grid.MoveTo((float)gx, 0); grid.LineTo((float)gx, (float)fatherh); }
                for (var gy = mGridSize; gy < fatherh; gy += mGridSize) { grid.MoveTo(0, (float)gy); grid.LineTo((float)father, (float)gy); }
                AddShape(Shape(grid, mGridColor, null, mGridType == CanvasBackLineType.Dash ? new[] { 2.0, 2.0 } : null), x, y);
            }

            foreach (var data in imageList)
            {
                data.Draw(this, x, y);
            }
            if (mInkCanvas != null)
            {
                // Added after the paper, grid and images so that the ink layer is placed over
                // them; it is positioned again at the paper offset plus its own area.
                View.AddSubview(mInkCanvas);
                mInkCanvas.SetFrameOrigin(new CGPoint(x + mInkCanvas.Area.Left, y + mInkCanvas.Area.Top));
            }

            // Without an align-mark panel, the cut area and the alignment marks are not drawn.
            if (mCanvasAlignMark == null)
            {
                return;
            }
            // 裁ち落とし範囲（白地に赤の破線）
            if (mCutAreaVisible)
            {
                var work = new PathGeometry(new[] { WorkAreaGeometry }).ToSKPath();
                // The solid white line under the red dashes keeps the dashes visible on any
                // background.
                mCanvasAlignMark.AddShape(Shape(work, 0xffffffff, null), x, y);
                mCanvasAlignMark.AddShape(Shape(work, LINE_COLOR, null, new[] { 2.0, 2.0 }), x, y);
            }
            // アラインマーク
            if (AlignMarkActuallyVisible)
            {
                foreach (var area in Owner.AlignMarkAreas)
                {
                    mCanvasAlignMark.AddShape(Shape(area.ToSKPath(), null, 0xffffffff), x, y);
                    // A black square half the area's size, centred in the white area: an 8 × 8
                    // area at (0, 0) gives a mark at (2, 2) sized 4 × 4.
                    var mark = new Rect(area.Left + area.Width / 4, area.Top + area.Height / 4, area.Width / 2, area.Height / 2);
                    mCanvasAlignMark.AddShape(Shape(mark.ToSKPath(), null, 0xff000000), x, y);
                }
            }
        }

        /// <summary>
        /// The entry point that sizes the back; until it has been called, the other rebuilds draw
        /// nothing.
        /// </summary>
        public void CreateBackFactors(CanvasMatType type, DoubleSize freeSize)
        {
            this.Type = type;
            mCurrentSizeInfo = CanvasSizeInfo.GetInfo(type, freeSize);
            CreateBackFactors();
        }

        public void ChangedForRuler()
        {
        }

        public void SetRulerUnit(Unit unit)
        {
            RulerUnit = unit;
        }

        public void AddMat(CanvasMatType type, string filename, string resourceName)
        {
            // The default margins are converted from SC to millimetres here and back to SC in the
            // overload below.
            AddMat(type, filename, resourceName, UnitConverter.SCToMM(MAT_MARGIN_X), UnitConverter.SCToMM(MAT_MARGIN_Y), Unit.mm);
        }

        public void AddMat(CanvasMatType type, string filename, string resourceName, double marginX, double marginY, Unit unit)
        {
            mMatMargins[type] = new DoubleSize(UnitConverter.ToSC(marginX, unit), UnitConverter.ToSC(marginY, unit));
        }

        public bool ContainsMatConfig(CanvasMatType type)
        {
            return mMatMargins.ContainsKey(type);
        }

        /// <summary>
        /// A canvas that is not a PanelWrapper gives null, which turns off the cut area and the
        /// marks; the new panel is only drawn into at the next rebuild.
        /// </summary>
        public void SetCanvasAlignMark(IShapeOperatorCanvas canvas)
        {
            mCanvasAlignMark = canvas as PanelWrapper;
        }

        public DoubleSize GetMatSize(CanvasMatType type)
        {
            return CanvasSizeInfo.GetMatSize(type, this);
        }

        /// <summary>
        /// マットの大きさに、マットの余白（AddMat で登録、既定は 41.5mm × 111mm）を足したもの
        /// </summary>
        public DoubleSize GetMatBackSize(CanvasMatType type)
        {
            var size = GetMatSize(type);
            // A mat with zero width or height is returned unchanged, without a margin.
            if (size.W * size.H == 0)
            {
                return size;
            }
            DoubleSize margin;
            if (!mMatMargins.TryGetValue(type, out margin))
            {
                // Without a registered margin, a mat of W × H gives (W + 41.5 mm, H + 111 mm) in
                // SC units.
                margin = new DoubleSize(MAT_MARGIN_X, MAT_MARGIN_Y);
            }
            return new DoubleSize(size.W + margin.W, size.H + margin.H);
        }

        public DoubleSize GetRulerSize(bool needSC, bool force)
        {
            if (RulerVisible || force)
            {
                // The ruler is a 16-pixel square, given in SC units when needSC is set; it is zero
                // when hidden unless force is set.
                var w = needSC ? UnitConverter.PixelToSC(16) : 16;
                return new DoubleSize(w, w);
            }
            return new DoubleSize(0, 0);
        }

        #region 背景画像

        public int DrawImage(IBackgroundImage backgroundImage, double left, double top, double width, double height)
        {
            // The image is drawn at once at the current Margin and also kept for later rebuilds;
            // the returned id is the one ClearImage(int) takes.
            var data = new BackgroundImageData(backgroundImage, left, top, width, height);
            imageList.Add(data);
            data.Draw(this, Margin.W, Margin.H);
            return data.Id;
        }

        public void ClearImage()
        {
            foreach (var data in imageList)
            {
                RemoveShape(data.Image);
            }
            imageList.Clear();
        }

        public void ClearImage(int id)
        {
            // An unknown id is ignored.
            var data = imageList.FirstOrDefault(d => d.Id == id);
            if (data != null)
            {
                RemoveShape(data.Image);
                imageList.Remove(data);
            }
        }

        class BackgroundImageData
        {
            /// <summary>
            /// One counter shared by every instance, so ids start at 0 and are not reused within a
            /// run.
            /// </summary>
            private static int mId;
            private readonly Rect mRect;

            public BackgroundImageData(IBackgroundImage image, double left, double top, double width, double height)
            {
                // The image is created from the source bytes and sized to the requested width and
                // height; the view starts at the origin and Draw moves it.
                Image = new NSImageView(new CGRect(0, 0, width, height)) { Image = new NSImage(Foundation.NSData.FromArray(image.Source)) { Size = new CGSize(width, height) } };
                mRect = new Rect(left, top, width, height);
                Id = mId++;
            }

            public NSImageView Image { get; }

            public int Id { get; }

            public void Draw(CanvasBack back, double x, double y)
            {
                // The image's rect is relative to the paper, so the paper offset passed in is
                // added to it.
                back.AddShape(Image, x + mRect.Left, y + mRect.Top);
            }
        }

        #endregion

        #region 画像トレースの描き込み

        /// <summary>
        /// Raised by the ink layer when the left button is released, with the back as sender.
        /// </summary>
        public event SCMouseEventHandler InkCanvasMouseLeftButtonUp;

        public void CreateInkCanvas(double left, double top, double width, double height)
        {
            // Any earlier ink layer and its strokes are discarded.
            ClearInkCanvas();
            mInkCanvas = new InkCanvas(this, new Rect(left, top, width, height));
            View.AddSubview(mInkCanvas);
            // Placed at the current Margin; later rebuilds place it again from the paper offset
            // plus Area.
            mInkCanvas.SetFrameOrigin(new CGPoint(Margin.W + left, Margin.H + top));
        }

        public void ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode DrawMode, int drawWidth, int drawHeight, string drawColor)
        {
            mInkCanvas?.ChangeMode(DrawMode, drawWidth, drawHeight, drawColor);
        }

        public void ClearInkCanvas()
        {
            mInkCanvas?.RemoveFromSuperview();
            mInkCanvas = null;
        }

        public byte[] GetDrawData(int Width, int Height, float Xdpi, float Ydpi)
        {
            // Gives null when no ink layer exists.
            return mInkCanvas?.GetDrawData(Width, Height, Xdpi, Ydpi);
        }

        /// <summary>
        /// マウスでなぞった線（ペンの幅・色）を覚えて描く層。消しゴムは触れた線を消す
        /// </summary>
        class InkCanvas : SCLFlippedView
        {
            private readonly CanvasBack mBack;
            /// <summary>
            /// Each stroke holds its colour, pen width and points, in this view's coordinates.
            /// </summary>
            private readonly List<Tuple<SKColor, double, List<SKPoint>>> mStrokes = new List<Tuple<SKColor, double, List<SKPoint>>>();
            private ImageTraceUtils.InkCanvasMode mMode;
            private double mPenWidth = 1;
            private SKColor mColor = SKColors.White;
            /// <summary>
            /// The points of the stroke being drawn; null between a release and the next press.
            /// </summary>
            private List<SKPoint> mCurrent;

            public InkCanvas(CanvasBack back, Rect area)
            {
                mBack = back;
                Area = area;
                // The frame starts at the origin and is sized to the area; the back sets its
                // position.
                Frame = new CGRect(0, 0, area.Width, area.Height);
                HitsWithoutBackground = true;
                MouseHandler = OnMouse;
            }

            public Rect Area { get; }

            public void ChangeMode(ImageTraceUtils.InkCanvasMode mode, int drawWidth, int drawHeight, string drawColor)
            {
                // AllClear, Visible and Hidden act at once and leave the drawing mode, pen width
                // and colour unchanged.
                switch (mode)
                {
                    case ImageTraceUtils.InkCanvasMode.AllClear: mStrokes.Clear(); break;
                    case ImageTraceUtils.InkCanvasMode.Visible: Hidden = false; break;
                    case ImageTraceUtils.InkCanvasMode.Hidden: Hidden = true; break;
                    default:
                        mMode = mode;
                        // The pen is round, so its width is the larger of the two sizes: 3 and 5
                        // give 5.
                        mPenWidth = Math.Max(drawWidth, drawHeight);
                        SKColor color;
                        // A colour that is empty or cannot be parsed keeps the previous one, which
                        // starts as white.
                        if (!string.IsNullOrEmpty(drawColor) && SKColor.TryParse(drawColor, out color)) mColor = color;
                        break;
                }
                NeedsDisplay = true;
            }

            private bool OnMouse(NSEvent e)
            {
                var p = ConvertPointFromView(e.LocationInWindow, null);
                var point = new SKPoint((float)p.X, (float)p.Y);
                switch (e.Type)
                {
                    case NSEventType.LeftMouseDown:
                        // In mode None the press is not handled and no stroke is started, so the
                        // following drags add nothing.
                        if (mMode == ImageTraceUtils.InkCanvasMode.None) return false;
                        MouseDevice.Capture(this);
                        if (mMode == ImageTraceUtils.InkCanvasMode.Erase) Erase(point);
                        else mStrokes.Add(Tuple.Create(mColor, mPenWidth, mCurrent = new List<SKPoint> { point }));
                        NeedsDisplay = true;
                        return true;
                    case NSEventType.LeftMouseDragged:
                        if (mMode == ImageTraceUtils.InkCanvasMode.Erase) Erase(point);
                        else mCurrent?.Add(point);
                        NeedsDisplay = true;
                        return true;
                    case NSEventType.LeftMouseUp:
                        // Ends the current stroke and passes the release on through
                        // InkCanvasMouseLeftButtonUp.
                        MouseDevice.Release(this);
                        mCurrent = null;
                        mBack.InkCanvasMouseLeftButtonUp?.Invoke(mBack, MouseDevice.CreateMouseArgs(mBack.Owner?.Owner, this, e));
                        return true;
                }
                return false;
            }

            private void Erase(SKPoint point)
            {
                // Removes every stroke with any point within half the eraser width plus half that
                // stroke's own width: an eraser of 10 and a stroke of 4 remove the stroke if one
                // of its points lies within 7.
                mStrokes.RemoveAll(s => s.Item3.Any(q => SKPoint.Distance(q, point) <= mPenWidth / 2 + s.Item2 / 2));
            }

            /// <summary>
            /// Draws the strokes into the exported bitmap; DrawScreen is not used for this.
            /// </summary>
            private void Draw(SKCanvas canvas)
            {
                foreach (var stroke in mStrokes)
                {
                    using (var paint = new SKPaint { Color = stroke.Item1, StrokeWidth = (float)stroke.Item2, Style = SKPaintStyle.Stroke, StrokeCap = SKStrokeCap.Round, StrokeJoin = SKStrokeJoin.Round })
                    {
                        canvas.DrawPoints(SKPointMode.Polygon, stroke.Item3.ToArray(), paint);
                        // Also draws the first point, so a stroke of a single click still leaves a
                        // round dot.
                        canvas.DrawPoint(stroke.Item3[0], paint);
                    }
                }
            }

            /// <summary>
            /// Draws on screen with AppKit paths: each path starts at the first point and runs
            /// through all points with round caps and joins.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                foreach (var stroke in mStrokes)
                {
                    var path = new NSBezierPath { LineWidth = (nfloat)stroke.Item2, LineCapStyle = NSLineCapStyle.Round, LineJoinStyle = NSLineJoinStyle.Round };
                    path.MoveTo(new CGPoint(stroke.Item3[0].X, stroke.Item3[0].Y));
                    foreach (var q in stroke.Item3) path.LineTo(new CGPoint(q.X, q.Y));
                    NSColor.FromRgba(stroke.Item1.Red, stroke.Item1.Green, stroke.Item1.Blue, stroke.Item1.Alpha).SetStroke();
                    path.Stroke();
                }
            }

            /// <summary>
            /// 描き込み（黒地）を width × height の画素に（SC → インチ → dpi）。BMP
            /// </summary>
            public byte[] GetDrawData(int width, int height, float xdpi, float ydpi)
            {
                var info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
                using (var bitmap = new SKBitmap(info))
                using (var canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(SKColors.Black);
                    canvas.Scale((float)(xdpi / 2540.0), (float)(ydpi / 2540.0));
                    Draw(canvas);
                    using (var png = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        var rep = new NSBitmapImageRep(Foundation.NSData.FromArray(png.ToArray()));
                        return rep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Bmp).ToArray();
                    }
                }
            }
        }

        #endregion
    }
}
