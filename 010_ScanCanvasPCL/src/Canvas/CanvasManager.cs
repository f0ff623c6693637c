/*
 * Builds and runs the layered canvas view: the constructor uses an ICanvasCreator to create a
 * scroll viewer, a root grid and the panels stacked on it, then wires scroll, mouse and size
 * events. Most display settings just forward to the back panel. The Scale setter clamps the value,
 * pushes it to four panels and refreshes figures, elements and the current tool. Mat type changes
 * work out a size, zoom to fit it, resize the figure panels and rebuild the back panel. Mouse
 * clicks on the root become MessageCenter messages followed by public events. Owner must be
 * assigned before most members run, because they dereference it.
 */
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;

using ScanCanvas.Structures;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Geometry;
using ScanCanvas.Collections;
using ScanCanvas.Group;
using ScanCanvas.Tool;
using ScanCanvas.DragDrop;
using ScanCanvas.ImageTrace;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Figure;

namespace ScanCanvas.Canvas
{
    public class CanvasManager :
        ManagerBase,
        ICanvasManager
    {
        /// <summary>
        /// ワークエリア背面の背景色 / The background color behind the work area
        /// </summary>
        public const long BACKGROUND_COLOR      = 0xFF888888;
        /// <summary>
        /// ワークエリアの背景色 / The background color of the work area
        /// </summary>
        public const long CANVAS_COLOR          = 0xFFffffff;
        public const long CANVAS_MARGIN_LINE_COLOR = 0xffff0000;
        public const long CANVAS_BORDER_COLOR   = 0xff0000ff;
        /// <summary>
        /// Assigned to the figure canvas panel at the end of the constructor.
        /// </summary>
        public const long TRANSPARENT_COLOR     = 0x00ffffff;
        public const long CANVAS_SELECTING_LINE = 0xff6e51e7;
        public const long CANVAS_SELECTING_FILL = 0x406e51e7;

        /// <summary>
        /// Default for ScaleBase. The constructor replaces it with its scaleBase argument, and a
        /// Scale equal to ScaleBase reads as 100 percent.
        /// </summary>
        public const double SCALE_BASE = 0.036;

        /// <summary>
        /// Latch for IsInitalizedViewMargin. Once set to true, nothing shown here resets it.
        /// </summary>
        private bool mIsInitalizedViewMargin = false;

        /// <summary>
        /// Raw scale limits, not percent. The constructor sets them to 10 and 1000 percent, and the
        /// Scale setter clamps every new value into this range.
        /// </summary>
        private double minScale;
        private double maxScale;

        /// <summary>
        /// Panel whose Width and Height CalcScaleByViewPortSize sets to the mat size plus the view
        /// margins. Its Scale follows the canvas scale.
        /// </summary>
        private IPanelWrapper mCanvasSpacer = null;

        /// <summary>
        /// Grid created inside the scroll viewer. All root mouse and size handlers are attached to
        /// it, and its Color is BackColor.
        /// </summary>
        private IGridPanel mRoot = null;

        private ICanvasContainer mCanvas = null;
        private ITopCanvasContainer mCanvasTop = null;
        private ISelectionCanvasContainer mCanvasSelect = null;
        private ICanvasBack mCanvasBack = null;
        private IPanelWrapper mCanvasAlignMark = null;
        private ITextObjectCanvasContainer mCanvasText = null;

        private Collections<ILayer> mLayers;

        /// <summary>
        /// キャンバスの外側の余白（横） / The outside of the margin on the canvas (horizontal)
        /// </summary>
        private double mViewMarginHorz;
        /// <summary>
        /// キャンバスの外側の余白（縦）・ The outside of the margin on the canvas (vertical)
        /// </summary>
        private double mViewMarginVert;

        /// <summary>
        /// Built with this manager in the constructor. Every snap call goes through it, and only
        /// while IsGridSnap is true.
        /// </summary>
        private GridSnapper mGridSnapper;

        /// <summary>
        /// MatVisible as recorded by Hide, so that Show can turn the mat back on.
        /// </summary>
        bool matVisibilityBeforeMatVisible;

        /// <summary>
        /// Figures registered through AddStateChangedItem. Update re-renders each of them, and
        /// Remove drops a figure from here as well as from its canvas.
        /// </summary>
        private Collections<IFigure> mChangedItem;

        /// <summary>
        /// Created on the creator's Root instead of the root grid, so it is not a child of the
        /// scrolled grid.
        /// </summary>
        public IShapeOperatorCanvas CanvasRuler { get; private set; }

        /// <summary>
        /// スクロールビューを取得します / Gets the scroll view
        /// </summary>
        public IScrollViewerWrapper ScrollView { get; private set; }
        /// <summary>
        /// マットサイズに合わせる大きさのパネルを取得します / Gets a panel of size to match the Mat Size
        /// </summary>
        public IPanelWrapper CanvasSpacer { get { return mCanvasSpacer; } }
        /// <summary>
        /// キャンバス・パネルを取得します / Gets the canvas panels
        /// </summary>
        public ICanvasContainer CanvasView { get { return mCanvas; } }
        /// <summary>
        /// 最も背面にあるパネルを取得します / Gets a panel placed on the far back
        /// </summary>
        public IGridPanel CanvasRoot { get { return mRoot; } }
        /// <summary>
        /// キャンバスの選択パネルを取得します / Gets the selection panel on the canvas
        /// </summary>
        public ISelectionCanvasContainer CanvasSelect { get { return mCanvasSelect; } }
        /// <summary>
        /// レイヤーを取得します / Gets the layer
        /// </summary>
        public ICollection<ILayer> Layers { get { return mLayers; } }
        /// <summary>
        /// 見えない場所に入れておく図形用のパネルを取得します /
        /// </summary>
        public ITopCanvasContainer CanvasTop { get { return mCanvasTop; } }
        /// <summary>
        /// キャンバスの背景を取得します / Gets the background of the canvas
        /// </summary>
        public ICanvasBack CanvasBack { get { return mCanvasBack; } }
        /// <summary>
        /// キャンバスの位置合わせマークを持つパネルを取得します / Get or set the panel alignment mark on the canvas
        /// </summary>
        public IPanelWrapper CanvasAlignMark { get { return mCanvasAlignMark; } }
        /// <summary>
        /// キャンバスのテキスト情報を表わすパネルです /
        /// </summary>
        public ITextObjectCanvasContainer CanvasText { get { return mCanvasText; } }

        /// <summary>
        /// Live list owned by the figure canvas. Changes made through it act on that canvas
        /// directly.
        /// </summary>
        public IList<IFigure> Items { get { return mCanvas.Items; } }

        /// <summary>
        /// Each mouse event is raised after the matching MessageCenter message has been sent.
        /// </summary>
        public event SCMouseEventHandler MouseDown;
        public event SCMouseEventHandler MouseUp;
        public event SCMouseEventHandler MouseDoubleClick;
        public event SCMouseEventHandler MouseRightButtonDown;
        public event SCMouseEventHandler MouseRightButtonUp;
        public event SCMouseEventHandler MouseEnter;
        public event SCMouseEventHandler MouseLeave;
        public event SCCanvasEventHandler ScaleChanged;
        public event AddingFreeFormHandler AddingFreeForm;


        /// <summary>
        /// Canvas units per screen pixel at the current scale. For example, Scale 0.5 gives 2.
        /// CalcToNearestGrid uses it as the smallest step to the left or up.
        /// </summary>
        public double OnePixel { get { return 1.0 / Scale; } }

        private double ScaleBase = SCALE_BASE;
        /// <summary>
        /// Factor from raw scale to percent. With ScaleBase 0.036 it is about 2777.8, so Scale
        /// 0.036 shows as 100 percent and 0.0036 as 10 percent.
        /// </summary>
        private double SCALE_PERCENT_K { get { return 100.0 / ScaleBase; } }
        /// <summary>
        /// Setting this does not re-clamp the current Scale. The new bound takes effect on the next
        /// Scale assignment.
        /// </summary>
        public double MinScalePercent
        {
            get { return this.minScale * this.SCALE_PERCENT_K; }
            set { this.minScale = value / this.SCALE_PERCENT_K; }
        }
        public double MaxScalePercent
        {
            get { return this.maxScale * this.SCALE_PERCENT_K; }
            set { this.maxScale = value / this.SCALE_PERCENT_K; }
        }
        public double Scale
        {
            get { return mCanvas.Scale; }
            set
            {
                // Message 203 is ignored for the whole update, and the finally block lifts the
                // ignore even if a later step throws.
                Owner.MessageCenter.AddIgnore(new int[] { 203 });
                // Clamps into [minScale, maxScale]. With the default limits of 0.0036 and 0.36, a
                // request of 2 becomes 0.36.
                value = Math.Max(Math.Min(value, this.maxScale), this.minScale);

                try
                {
                    // The spacer, figure, top and back panels all get the same value so they stay
                    // in step. The selection and text panels are not set here.
                    this.mCanvasSpacer.Scale = value;
                    this.mCanvas.Scale = value;
                    this.mCanvasTop.Scale = value;
                    this.mCanvasBack.Scale = value;

                    // Re-renders every figure registered in mChangedItem at the new scale.
                    Update(ChangePropOperation.Other);

                    Owner?.ElementManager.Update();
                    Owner?.MessageCenter.Send(new CanvasMessage_ScaleChanged());

                    Owner?.ToolManager.Current.Update(); // 対象図形が無いのでUpdateで大丈夫
                    // Raised last, after the tool has been updated, so subscribers see a fully
                    // refreshed view.
                    ScaleChanged?.Invoke(this, new SCCanvasEventArgs(this));

                }
                finally
                {
                    Owner.MessageCenter.RemoveIgnore(new int[] { 203 });
                }
            }
        }
        public double ScalePercent
        {
            // The setter converts through SCALE_PERCENT_K and goes through Scale, so clamping
            // applies. With ScaleBase 0.036, a value of 200 gives Scale 0.072.
            get { return Scale * this.SCALE_PERCENT_K; }
            set { this.Scale = value / this.SCALE_PERCENT_K; }
        }

        public bool MouseInCanvas
        {
            get { return CanvasView.MouseInMe; }
        }

        public DoubleSize ViewPortSize { get; set; }

        /// <summary>
        /// Changed only by InnerSetCanvasType, and TypeForFCM is recomputed from it there.
        /// </summary>
        public CanvasMatType Type { get; private set; }
        public CanvasMatType TypeForFCM { get; set; }

        public long BackColor
        {
            get { return mRoot.Color; }
            set { mRoot.Color = value; }
        }

        public bool GridVisible
        {
            get { return mCanvasBack.GridVisible; }
            set { mCanvasBack.GridVisible = value; }
        }

        public bool CutAreaVisible
        {
            get { return mCanvasBack.CutAreaVisible; }
            set { mCanvasBack.CutAreaVisible = value; }
        }

        public bool MatVisible
        {
            get { return mCanvasBack.MatVisible; }
            set { mCanvasBack.MatVisible = value; }
        }

        public bool AlignMarkVisible
        {
            get { return mCanvasBack.AlignMarkVisible; }
            set { mCanvasBack.AlignMarkVisible = value; }
        }

        public bool AlignMarkActuallyVisible
        {
            get { return mCanvasBack.AlignMarkActuallyVisible; }
        }

        public long GridColor
        {
            get { return mCanvasBack.GridColor; }
            set { mCanvasBack.GridColor = value; }
        }

        public double GridSize
        {
            get { return mCanvasBack.GridSize; }
            set { mCanvasBack.GridSize = value; }
        }

        public UnitConverter.Unit GridSizeUnit
        {
            get { return mCanvasBack.GridSizeUnit; }
            set { mCanvasBack.GridSizeUnit = value; }
        }

        public bool IsGridSnap { get; set; }

        public bool BorderVisible
        {
            get { return mCanvasBack.BorderVisible; }
            set { mCanvasBack.BorderVisible = value; }
        }

        public long BorderColor
        {
            get { return mCanvasBack.BorderColor; }
            set { mCanvasBack.BorderColor = value; }
        }

        public CanvasBackLineType BorderType
        {
            get { return mCanvasBack.BorderType; }
            set { mCanvasBack.BorderType = value; }
        }

        public CanvasBackLineType GridType
        {
            get { return mCanvasBack.GridType; }
            set { mCanvasBack.GridType = value; }
        }

        public bool RulerVisible
        {
            get { return mCanvasBack.RulerVisible; }
            set { mCanvasBack.RulerVisible = value; }
        }

        public UnitConverter.Unit RulerUnit
        {
            get { return mCanvasBack.RulerUnit; }
            set { mCanvasBack.RulerUnit = value; }
        }

        public RulerIndicaterPosition RulerIndicaterPositionForVertical
        {
            get { return mCanvasBack.RulerIndicaterPositionForVertical; }
            set { mCanvasBack.RulerIndicaterPositionForVertical = value; }
        }

        public int RulerScale
        {
            get { return mCanvasBack.RulerScale; }
            set { mCanvasBack.RulerScale = value; }
        }

        public long SelectingBorderColor
        {
            get { return mCanvasSelect.SelectingBorderColor; }
            set { mCanvasSelect.SelectingBorderColor = value; }
        }

        public long SelectingAreaColor
        {
            get { return mCanvasSelect.SelectingAreaColor; }
            set { mCanvasSelect.SelectingAreaColor = value; }
        }

        /// <summary>
        /// Reads from the ToolInputPath tool's figure creator. It returns 0 when that tool is not
        /// registered, and the setter silently does nothing in that case.
        /// </summary>
        public long PathPointCreatorFillColor
        {
            get
            {
                var t = Owner.ToolManager.GetTool<ToolInputPath>();
                if (t == null)
                    return 0;
                return t.FigureCreator.FillColor;
            }
            set
            {
                var t = Owner.ToolManager.GetTool<ToolInputPath>();
                if (t != null)
                    t.FigureCreator.FillColor = value;
            }
        }

        public long PathPointCreatorStrokeColor
        {
            get
            {
                var t = Owner.ToolManager.GetTool<ToolInputPath>();
                if (t == null)
                    return 0;
                return t.FigureCreator.StrokeColor;
            }
            set
            {
                var t = Owner.ToolManager.GetTool<ToolInputPath>();
                if (t != null)
                    t.FigureCreator.StrokeColor = value;
            }
        }

        public bool ScrollEnabled
        {
            get { return ScrollView.Enabled; }
            set { ScrollView.Enabled = value; }
        }

        /// <summary>
        /// True between CaptureMouse and ReleaseMouse.
        /// </summary>
        public bool Capturing { get; private set; }

        public bool NeedAdjustPosition { get; set; }

        public DoublePoint TopLeft
        {
            get { return this.mCanvasBack.TopLeft; }
        }

        public Rect WorkArea
        {
            // Returns an empty Rect while the back panel is null, so it is callable before
            // construction finishes wiring.
            get { return mCanvasBack == null ? new Rect() : mCanvasBack.WorkArea; }
        }

        public Rect CanvasArea
        {
            get { return mCanvasBack == null ? new Rect() : mCanvasBack.CanvasArea; }
        }

        /// <summary>
        /// Top-left of the work area measured from the canvas origin. When align marks are actually
        /// shown, AddXY is called with AlignMarkInfo.CutAreaLeft on X. AddFreeFormToWorkArea aligns
        /// pasted shapes to this point.
        /// </summary>
        public DoublePoint OriginForAdd
        {
            get
            {
                var p = this.CanvasBack.WorkAreaFromCanvasOrigin.TopLeft;
                if (this.AlignMarkActuallyVisible)
                    p.AddXY(AlignMarkInfo.CutAreaLeft, 0);

                return p;
            }
        }

        /// <summary>
        /// Not a position: each side holds the inset width of the align mark strip on that side.
        /// Right and Bottom also add the difference of the mm margins. For example, MarginLeft 10
        /// and MarginRight 4 give CutAreaRight + MMToSC(6).
        /// </summary>
        public Rect AlignMarkOffsetRect =>
            new Rect()
            {
                Left = AlignMarkInfo.CutAreaLeft,
                Top = AlignMarkInfo.CutAreaTop,
                Right = AlignMarkInfo.CutAreaRight +
                    MMToSC(this.CanvasBack.CurrentSizeInfo.MarginLeft -
                    this.CanvasBack.CurrentSizeInfo.MarginRight),
                Bottom = AlignMarkInfo.CutAreaBottom +
                    MMToSC(this.CanvasBack.CurrentSizeInfo.MarginTop -
                    this.CanvasBack.CurrentSizeInfo.MarginBottom),
            };

        /// <summary>
        /// Outline of the work area in SC units, offset by the left and top margins. With visible
        /// align marks it is a 12-point polygon that steps inward at each corner around the mark
        /// squares. Otherwise it is the plain 4-corner rectangle.
        /// </summary>
        public PathSegmentCollection WorkAreaGeometry
        {
            get
            {
                var sideLeft = MMToSC(this.CanvasBack.CurrentSizeInfo.MarginLeft);
                var top = MMToSC(this.CanvasBack.CurrentSizeInfo.MarginTop);
                var sideRight = MMToSC(this.CanvasBack.CurrentSizeInfo.Width) + sideLeft;
                var bottom = MMToSC(this.CanvasBack.CurrentSizeInfo.Height) + top;
                
                var aml = this.AlignMarkOffsetRect.Left + sideLeft;
                var amr = sideRight - this.AlignMarkOffsetRect.Right;
                var amt = this.AlignMarkOffsetRect.Top + top;
                var amb = bottom - this.AlignMarkOffsetRect.Bottom;

                // Points run clockwise from the top edge. The first four are (aml,top), (amr,top),
                // (amr,amt) and (sideRight,amt): along the top between the marks, down the inner
                // edge of the top-right mark, then out to the right side.
                var xs = this.AlignMarkActuallyVisible ?
                    new double[] { aml, amr, amr, sideRight, sideRight, amr, amr, aml, aml, sideLeft, sideLeft, aml } :
                    new double[] { sideLeft, sideRight, sideRight, sideLeft };
                var ys = this.AlignMarkActuallyVisible ?
                    new double[] { top, top, amt, amt, amb, amb, bottom, bottom, amb, amb, amt, amt } :
                    new double[] { top, top, bottom, bottom };
                // Zip pairs the arrays index by index. Both branches give xs and ys the same
                // length (12 or 4), so no point is dropped.
                var l = xs.Zip(ys, (_x, _y) => new Point2D(_x, _y));

                return PathSegmentCollection.FromPolygon2D(new Polygon2D(l), true);
            }
        }

        /// <summary>
        /// One rectangle per corner mark, in the order top-left, top-right, bottom-left,
        /// bottom-right. Each is anchored at a work-area corner and sized by the matching offsets.
        /// </summary>
        public Rect[] AlignMarkAreas
        {
            get
            {
                var workArea = this.CanvasBack.WorkAreaFromCanvasOrigin;
                var offset = this.AlignMarkOffsetRect;

                return new Rect[]
                {
                    new Rect(workArea.Left, workArea.Top, offset.Left, offset.Top),
                    new Rect(workArea.Right - offset.Right, workArea.Top, offset.Right, offset.Top),
                    new Rect(workArea.Left, workArea.Bottom - offset.Bottom, offset.Left, offset.Bottom),
                    new Rect(workArea.Right - offset.Right, workArea.Bottom - offset.Bottom, offset.Right, offset.Bottom)
                };
            }
        }

        /// <summary>
        /// 余白を確保する情報が設定されたかどうか /
        /// </summary>
        public bool IsInitalizedViewMargin
        {
            get
            {
                if (this.mIsInitalizedViewMargin)
                    return true;
                // Both margins must be nonzero, because a single zero makes the product zero. For
                // example, horizontal 20 with vertical 0 stays false.
                this.mIsInitalizedViewMargin = this.mViewMarginHorz * this.mViewMarginVert != 0;
                return this.mIsInitalizedViewMargin;
            }
        }

        public CanvasManager(ICanvasCreator creator, double scaleBase)
        {
            // The scroll viewer is made first because the root grid is created inside it, and
            // every other panel except CanvasRuler is created on that grid.
            var scrollView = creator.CreateScrollViewerForCanvas(creator.Root);

            var root = creator.CreateGrid(scrollView);
            var canvasRuler = creator.CreateShapeOperatorCanvas(creator.Root);
            var canvasSpacer = creator.CreateCanvasWrapper(root);
            var canvasBack = creator.CreateCanvasBack(root);
            var canvas = creator.CreateCanvasContainer(root);
            var canvasAlignMark = creator.CreateShapeOperatorCanvas(root);
            var canvasSelect = creator.CreateSelectionCanvasContainer(root);
            var canvasTop = creator.CreateTopCanvasContainer(root);
            var canvasText = creator.CreateTextObjectCanvasContainer(root);

            // ScaleBase must be set before the limits, because SCALE_PERCENT_K reads it. With
            // 0.036, minScale is 0.0036 (10%) and maxScale is 0.36 (1000%).
            this.ScaleBase = scaleBase;
            this.minScale = 10.0 / this.SCALE_PERCENT_K;
            this.maxScale = 1000.0 / this.SCALE_PERCENT_K;

            this.mLayers = new Collections<ILayer>(ItemOrder);
            this.mChangedItem = new Collections<IFigure>(ItemOrder);

            this.mViewMarginHorz = 0;
            this.mViewMarginVert = 0;

            this.CanvasRuler = canvasRuler;

            this.ScrollView = scrollView;
            this.ScrollView.ScrollChanged += ScrollViewScrollChanged;
            this.ScrollView.PreviewMouseWheel += ScrollViewPreviewMouseWheel;

            this.mCanvasSpacer = canvasSpacer;

            this.mRoot = root;
            mRoot.MouseLeftButtonDown += RootMouseLeftButtonDown;
            mRoot.MouseLeftButtonUp += RootMouseLeftButtonUp;
            mRoot.MouseMove += RootMouseMove;
            mRoot.MouseDoubleClick += RootMouseDoubleClick;
            mRoot.MouseRightButtonDown += RootMouseRightButtonDown;
            mRoot.MouseRightButtonUp += RootMouseRightButtonUp;
            mRoot.SizeChanged += RootSizeChanged;
            mRoot.MouseLeave += RootMouseLeave;

            mCanvas = canvas;
            mCanvasTop = canvasTop;
            mCanvasSelect = canvasSelect;
            mCanvasBack = canvasBack;
            mCanvasText = canvasText;
            mCanvasAlignMark = canvasAlignMark;

            // Each panel gets this manager as Owner before Init runs on the back and text panels
            // below.
            mCanvasSpacer.Owner = this;
            ScrollView.Owner = this;
            mRoot.Owner = this;
            mCanvas.Owner = this;
            mCanvasTop.Owner = this;
            mCanvasBack.Owner = this;
            mCanvasSelect.Owner = this;
            mCanvasText.Owner = this;

            mGridSnapper = new GridSnapper(this);
            // The back panel and text panel are initialized before the align mark panel is handed
            // to the back panel. The selection panel is initialized later, in Init.
            mCanvasBack.Init();
            mCanvasText.Init();
            mCanvasBack.SetCanvasAlignMark(canvasAlignMark);

            this.mCanvas.MouseEnter += Canvas_MouseEnter;
            this.mCanvas.MouseLeave += Canvas_MouseLeave;
            this.mCanvasSelect.SizeChanged += CanvasSelectSizeChanged;

            this.mRoot.Color = BACKGROUND_COLOR;
            this.mCanvasBack.Color = CANVAS_COLOR;
            this.mCanvas.Color = TRANSPARENT_COLOR;
        }

        /// <summary>
        /// While the top canvas is dragging, the cursor is left alone so the drag keeps its cursor
        /// after leaving the root.
        /// </summary>
        private void RootMouseLeave(object sender, SCMouseEventArgs e)
        {
            if (!this.mCanvasTop.Dragging)
                Global.InputDevices.Mouse.Cursor = CursorTypes.None;
        }

        private void ScrollViewPreviewMouseWheel(object sender, SCMouseWheelEventArgs e)
        {
            // Cleared first so that every early return leaves the wheel event to the scroll
            // viewer's normal scrolling.
            e.Handled = false;

            MouseWheelZoomAction action;
            // The zoom anchor comes from the owner's config. TopLeft also gets the current scroll
            // position, and any other origin disables wheel zoom.
            switch (this.Owner.MouseWheelZoomConfig.ZoomOrigin)
            {
                case ZoomOrigin.ScreenCenter:
                    action = new MouseWheelCenterZoomAction(this, e.Delta);
                    break;
                case ZoomOrigin.TopLeft:
                    action = new MouseWheelLefTopZoomAction(this, e.Delta, this.ScrollView.Position);
                    break;
                default:
                    return;
            }

            if (!action.CanZoom)
                return;

            // When the action reports a new scale, the scale is applied before scrolling, because
            // the scroll offset it computes depends on the new scale.
            if (action.ChangeScale())
            {
                this.ScalePercent = action.ScalePercent;

                var toSize = action.ScrollSize;
                this.ScrollView.ScrollXY(toSize.W, toSize.H);
            }

            // Reached whenever CanZoom passed, whether or not the scale changed, so the viewer
            // does not also scroll.
            e.Handled = true;
        }

        private void ScrollViewScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Keeps the rulers in sync with the scrolled position.
            mCanvasBack.ChangedForRuler();
        }

        public override void Init()
        {
            this.mCanvasSelect.Init();
        }

        /// <summary>
        /// Callback for message 1200, registered by SetToolModeChangedReceiver.
        /// </summary>
        private void ToolModeChanged(SCMessageBase msg)
        {
            this.ScrollView.ToolModeChanged();
        }

        /// <summary>
        /// The public event is raised first. The mat message is then posted rather than sent, and
        /// only when the owner is a mat manager.
        /// </summary>
        void Canvas_MouseEnter(object sender, SCMouseEventArgs e)
        {
            MouseEnter?.Invoke(this, e);
            if (Owner.IsMatManager)
                Owner.MessageCenter.Post(new MatMessage_MouseEnter());
        }

        void Canvas_MouseLeave(object sender, SCMouseEventArgs e)
        {
            MouseLeave?.Invoke(this, e);
            if (Owner.IsMatManager)
                Owner.MessageCenter.Post(new MatMessage_MouseLeave());
        }

        void CanvasSelectSizeChanged(object sender, SCSizeChangedArgs e)
        {
            // The selection panel's size changed, so the selection manager redraws its handles.
            Owner.SelectionManager.Update();
        }

        public void AddMat(CanvasMatType type, string filename, string resourceName)
        {
            this.mCanvasBack.AddMat(type, filename, resourceName);
        }

        public void AddMat(CanvasMatType type, string filename, string resourceName, double marginX, double marginY, UnitConverter.Unit unit)
        {
            this.mCanvasBack.AddMat(type, filename, resourceName, marginX, marginY, unit);
        }

        public void SetGridSize(double size, UnitConverter.Unit unit)
        {
            this.mCanvasBack.SetGridSize(size, unit);
        }

        /// <summary>
        /// Fits a content size plus the ruler plus margins on both sides into the view. For
        /// example, width 300, ruler width 20 in SC and marginX 10 give w = 340. The ruler counts
        /// only when it sits inside the scroll area.
        /// </summary>
        private void CalcScaleFor(DoubleSize size, double marginX, double marginY, UnitConverter.Unit unit)
        {
            var rulerSize = this.ScrollView.IsRulerInScrollArea ?
                this.mCanvasBack.GetRulerSize(false, false) :
                new DoubleSize(0, 0);

            // ルーラーのサイズを計算してスケールを算出
            // Calculates the scale by calculating the size of the ruler
            var rulerSC = PixelToSC(rulerSize);
            var w = size.W + rulerSC.W + UnitConverter.ToSC(marginX, unit) * 2;
            var h = size.H + rulerSC.H + UnitConverter.ToSC(marginY, unit) * 2;
            CalcScaleBySize(w, h);
            // 原点を中央に持ってくる
            // Bring the origin to the center
            this.ScrollView.ScrollToCenter(rulerSize.W / -2, rulerSize.H / -2);
        }

        public void CalcScaleForMat(double marginX, double marginY, UnitConverter.Unit unit)
        {
            // Uses the mat background size for the current Type.
            var size = this.mCanvasBack.GetMatBackSize(this.Type);
            CalcScaleFor(size, marginX, marginY, unit);
        }

        public void CalcScaleForArtboard(double marginX, double marginY, UnitConverter.Unit unit)
        {
            var c = this.mCanvasBack.CanvasArea;
            var size = new DoubleSize(c.Width, c.Height);
            CalcScaleFor(size, marginX, marginY, unit);
        }

        /// <summary>
        /// Zero width or height returns without changing anything. A null CanvasArea falls back to
        /// 100 percent.
        /// </summary>
        private void CalcScaleBySize(double w, double h)
        {
            if (w * h == 0) return;

            var workArea = this.CanvasArea;
            if (workArea == null)
            {
                this.ScalePercent = 100;
                return;
            }

            // ワークエリアの中心にテンポラリRectを移動する /
            var marginW = (workArea.Width - w) / 2;
            var marginH = (workArea.Height - h) / 2;
            // Centring only sets the rect's position. ZoomInOnRect reads just its width and
            // height, so the position does not affect the scale it picks.
            var rect = new Rect(marginW, marginH, w, h);

            // テンポラリRectが ビューCanvasいっぱいに収まるように スケールを決定する（上限100%） /
            this.ZoomInOnRect(rect, 0, 100);
        }

        private void CalcScaleByViewPortSize(double w, double h)
        {
            // An empty size also leaves the spacer unchanged.
            if (w * h == 0) return;

            // The spacer is sized to the padded mat before fitting, so the scroll extent covers
            // the view margins.
            this.mCanvasSpacer.Width = w;
            this.mCanvasSpacer.Height = h;
            CalcScaleBySize(w, h);
        }

        private void ReCalcScaleByViewPortSize()
        {
            // Skips silently until the back panel and its canvas area exist.
            if (this.mCanvasBack == null ||
                this.mCanvasBack.CanvasArea == null)
                return;

            ReCalcScaleByViewPortSize(this.mCanvasBack.GetMatBackSize(this.Type));
        }

        private void ReCalcScaleByViewPortSize(DoubleSize size)
        {
            // キャンバスのサイズに余白を加える /
            var w = size.W + mViewMarginHorz * 2;
            var h = size.H + mViewMarginVert * 2;
            CalcScaleByViewPortSize(w, h);
        }

        public void SetViewMargin(double horz, double vert, Unit unit)
        {
            // Stored in SC units. When scrolling is disabled the values are kept, and they apply
            // on the next recalculation, such as a mat type change.
            this.mViewMarginHorz = ToSC(horz, unit);
            this.mViewMarginVert = ToSC(vert, unit);

            // キャンバス自体のスケールだけでは表示されないので
            // ビューポートのサイズを取得して計算しなおす /
            if (this.ScrollEnabled)
                ReCalcScaleByViewPortSize();
        }

        /// <summary>
        /// キャンバスにマットを設定 /
        /// </summary>
        /// <param name="type">FCMマット</param>
        /// <param name="canvasWidth">キャンバスの幅</param>
        /// <param name="canvasHeight">キャンバスの高さ</param>
        /// <param name="unit">幅と高さの単位</param>
        public void SetCanvasTypeFreeSize(CanvasMatType type, double canvasWidth, double canvasHeight, Unit unit)
        {
            var size = new DoubleSize(ToSC(canvasWidth, unit), ToSC(canvasHeight, unit));
            // With the same type, the change is skipped if the resulting total SC size matches the
            // current one within 1.0. Any type change always reapplies.
            if (this.Type == type)
                if (CanvasSizeInfo.GetInfo(Type, size).AllSizeSC.
                    Equals(mCanvasBack.CurrentSizeInfo.AllSizeSC, 1.0))
                    return; // 同じなら何もしない / Do nothing if the same
            this.InnerSetCanvasType(type, size);
        }

        public void SetCanvasType(CanvasMatType type)
        {
            if (this.Type == type)
                return; // 同じなら何もしない /
            // Keeps the current overall size and only changes the type.
            this.InnerSetCanvasType(type, this.mCanvasBack.CurrentSizeInfo.AllSize);
        }

        private void InnerSetCanvasType(CanvasMatType type, DoubleSize canvasSize)
        {
            this.Type = type;
            DoubleSize matSize;
            // The image trace mat uses the given size as is, both for the panels and for fitting
            // the view.
            if (this.Type == CanvasMatType.ImageTraceMat)
            {
                matSize = canvasSize;
                this.ReCalcScaleByViewPortSize(matSize);
            }
            else
            {
                // The mat manager uses Size instead of AllSize. Either value goes through
                // CanvasSizeInfo.ToSC before use.
                matSize = CanvasSizeInfo.GetInfo(this.Type, canvasSize).AllSize;
                // Open use the value custom sizes be need to set the artboard in scan screen
                if (Owner.IsMatManager)
                    matSize = CanvasSizeInfo.GetInfo(type, canvasSize).Size;
                matSize.W = CanvasSizeInfo.ToSC(matSize.W);
                matSize.H = CanvasSizeInfo.ToSC(matSize.H);
                // Paper types fit the view to GetMatSize, while the figure panels below are still
                // sized to matSize.
                if (type == CanvasMatType.A4P || type == CanvasMatType.A4L ||
                    type == CanvasMatType.PostCardP || type == CanvasMatType.PostCardL ||
                    type == CanvasMatType.LetterP || type == CanvasMatType.LetterL ||
                    type == CanvasMatType.A3P || type == CanvasMatType.A3L ||
                    type == CanvasMatType.LedgerP || type == CanvasMatType.LedgerL)
                {
                    ReCalcScaleByViewPortSize(CanvasBack.GetMatSize(type));
                }
                else
                {
                    this.ReCalcScaleByViewPortSize(matSize);
                }
            }

            // Panels are resized after the zoom is computed. The back panel is rebuilt from the
            // original canvasSize, not matSize.
            this.SetCanvasTypeSub(this.mCanvas, matSize.W, matSize.H);
            this.SetCanvasTypeSub(this.mCanvasTop, matSize.W, matSize.H);
            this.mCanvasBack.CreateBackFactors(this.Type, canvasSize);

            this.TypeForFCM = CanvasSizeInfo.GetMatTypeForFCM(this.Type, this.CanvasBack);

            Owner?.SelectionManager.Update(); // 対象図形が無いのでUpdateで大丈夫
        }

        private void SetCanvasTypeSub(IPanelWrapper canvas, double width, double height)
        {
            // Size is set first, then Update is called so the panel lays out at the new size.
            canvas.Width = width;
            canvas.Height = height;
            canvas.Update();
        }

        public void ClearSelection()
        {
            // A synthetic click at (0,0) runs the same path as clicking empty canvas: selection
            // clearing when allowed, both canvas messages, and the MouseDown and MouseUp events.
            var e = new SCMouseEventArgs();
            e.GlobalPosition = new DoublePoint(0, 0);
            e.LocalPosition = new DoublePoint(0, 0);

            this.SendMouseDownMessage(e);
            this.SendMouseUpMessage(e);
        }

        public void CaptureMouse(SCMouseEventArgs e)
        {
            // Capture is taken on the figure canvas panel. ReleaseMouse clears the flag before
            // releasing it.
            Global.NativeOperator.CaptureMouse(this.mCanvas);
            this.Capturing = true;
        }

        public void ReleaseMouse()
        {
            this.Capturing = false;
            Global.NativeOperator.ReleaseMouseCapture(this.mCanvas);
        }

        private void SendMouseDownMessage(SCMouseEventArgs e)
        {
            // Selection is cleared only while no element is active and the current tool allows it.
            if (!Owner.ElementManager.IsActive() &&
                this.Owner.ToolManager.CanClearSelection())
                Owner.ClearSelection();

            Owner.MessageCenter.Send(new CanvasMessage_MouseDown());

            this.MouseDown?.Invoke(this, e);
        }

        private void SendMouseUpMessage(SCMouseEventArgs e)
        {
            Owner.MessageCenter.Send(new CanvasMessage_MouseUp());

            this.MouseUp?.Invoke(this, e);
        }

        private void RootMouseLeftButtonDown(object sender, SCMouseEventArgs e)
        {
            // The text-object handler can consume the press. The matching button-up is not
            // filtered, so its message is still sent.
            if (this.Owner.TextObjectImpl.MouseLeftButtonDownOnRoot(sender, e))
                return;

            this.SendMouseDownMessage(e);
        }

        private void RootMouseLeftButtonUp(object sender, SCMouseEventArgs e)
        {
            this.SendMouseUpMessage(e);
        }

        private void RootMouseMove(object sender, SCMouseEventArgs e)
        {
        }

        private void RootMouseDoubleClick(object sender, SCMouseEventArgs e)
        {
            Owner.MessageCenter.Send(new CanvasMessage_MouseDoubleClick());

            this.MouseDoubleClick?.Invoke(this, e);
        }

        private void RootMouseRightButtonDown(object sender, SCMouseEventArgs e)
        {
            if (this.Owner.TextObjectImpl.MouseRightButtonDownOnRoot(sender, e))
                return;

            // Unlike the left button, a right press clears the selection unconditionally once text
            // objects pass on it.
            this.Owner.ClearSelection();

            Owner.MessageCenter.Send(new CanvasMessage_MouseRightButtonDown());

            this.MouseRightButtonDown?.Invoke(this, e);
        }

        private void RootMouseRightButtonUp(object sender, SCMouseEventArgs e)
        {
            Owner.MessageCenter.Send(new CanvasMessage_MouseRightButtonUp());

            this.MouseRightButtonUp?.Invoke(this, e);
        }

        private void RootSizeChanged(object sender, SCSizeChangedArgs e)
        {
            // The ruler and text layout are refreshed, and the element manager receives the size
            // event arguments.
            this.mCanvasBack?.ChangedForRuler();
            this.mCanvasText?.OnSizeChanged();
            this.Owner.ElementManager.SizeChagned(e);
        }

        public void SetOwner(IManager manager)
        {
            Owner = manager;
        }

        public int Add(IFigure figure)
        {
            return Add(figure, this.mCanvas);
        }
        public int Add(IFigure figure, ICanvasContainer canvas)
        {
            // A null figure returns -1 without touching any canvas, and a null canvas falls back
            // to the main figure canvas. Otherwise the id comes from the container.
            if (figure == null) return -1;
            if (canvas == null) canvas = this.mCanvas;
            var nId = canvas.Add(figure);
            return nId;
        }

        public void Remove(IFigure figure)
        {
            this.Remove(figure, mCanvas);
        }

        public void Remove(IFigure figure, ICanvasContainer canvas)
        {
            // Also removes the figure from mChangedItem, so Update no longer re-renders it.
            if (figure == null || canvas == null) return;
            canvas.Remove(figure);
            this.mChangedItem.Remove(figure);
        }

        public void AddFreeForm(IFreeForm freeForm, IGroup group)
        {
            AddFreeForm(freeForm, group, true, true, true);
        }

        public void AddFreeForm(IFreeForm freeForm, IGroup group, bool autoSelect = true, bool autoShow = true, bool updateState = true)
        {
            if (freeForm == null) return;

            // History is blocked while the shape is added and selected, and re-enabled in finally
            // even if a step throws.
            Owner.HistoryManager.Prohibit(true);

            try
            {
                if (autoShow)
                    freeForm.Show();

                // The add runs through UIContext.Invoke. Without a group, the shape goes into the
                // selected layer, and if no layer is selected nothing is added.
                Owner.UIContext.Invoke(() =>
                {
                    if (group == null)
                        Owner.LayerManager.Selected?.Add(freeForm);
                    else
                        group.Add(freeForm);
                });

                // Selects only the new shape, replacing any previous selection.
                if (autoSelect)
                    Owner.SelectionManager.SelectAndClear(freeForm);

                // Raised after adding and selecting, and carries updateState for handlers.
                AddingFreeForm?.Invoke(this, new AddingFreeFormArgs(freeForm, updateState));
            }
            finally
            {
                Owner.HistoryManager.Unprohibit(true);
            }
        }

        public void AddFreeForm(IFreeForm freeForm, double x, double y, UnitConverter.Unit unit, IGroup group, bool autoSelect = true)
        {
            // The position is set before adding, so the shape is shown and selected already in
            // place. autoShow and updateState take their default of true.
            freeForm.MoveByCentralCoordinate(x, y, unit);
            AddFreeForm(freeForm, group, autoSelect);
        }

        public void AddFreeFormToWorkArea(IFreeForm[] freeForms, IGroup group, double minX, double minY)
        {
            // Shifts the batch so its minimum corner lands on OriginForAdd. For example, origin
            // (100,50) with min (30,20) moves every shape by (70,30) SC.
            var dx = this.OriginForAdd.X - minX;
            var dy = this.OriginForAdd.Y - minY;
            // Z-order changes are batched, and the sort in finally runs once even if an add
            // throws.
            ZIndexSolver.BeginUpdate();
            try
            {
                foreach (var freeForm in freeForms)
                {
                    freeForm.MoveBy(dx, dy, UnitConverter.Unit.sc);
                    // Shapes are added hidden and unselected; only updateState is passed as true.
                    AddFreeForm(freeForm, group, false, false, true);
                }
            }
            finally
            {
                ZIndexSolver.EndUpdate();
                ZIndexSolver.Sort(Owner);
            }
        }

        public void EndDrag()
        {
            this.mCanvasTop.EndDrag();
        }

        ///<summary>
        /// グリッドスナップ /
        ///</summary>
        ///<param name="x">図形の左上</param>
        ///<param name="y">図形の左上</param>
        ///<param name="r">図形のサイズ</param>
        ///<param name="dirX">1 or -1: 右に移動 or 左に移動</param>
        ///<param name="dirY">1 or -1: 下に移動 or 上に移動</param>
        public void GridSnap(ref double x, ref double y, Rect r, double dirX, double dirY)
        {
            // With snapping off, x and y are returned unchanged.
            if (!this.IsGridSnap)
                return;
            this.mGridSnapper.Snap(ref x, ref y, r, dirX, dirY);
        }

        public void GridSnapSimple(ref double x, ref double y)
        {
            if (!this.IsGridSnap)
                return;
            this.mGridSnapper.SnapSimple(ref x, ref y);
        }

        public void GridSnapStretch(ref double x, ref double y, IScanCanvasObject obj, PointPosition pos)
        {
            if (!this.IsGridSnap)
                return;
            this.mGridSnapper.SnapStretch(ref x, ref y, obj, pos);
        }

        private void CalcDir(MovingDir dir, out double dirX, out double dirY)
        {
            // Gives a unit direction on one axis. A direction not handled here leaves both values
            // at 0.
            dirX = 0;
            dirY = 0;
            switch (dir)
            {
                case MovingDir.left:
                    dirX = -1;
                    break;
                case MovingDir.right:
                    dirX = 1;
                    break;
                case MovingDir.up:
                    dirY = -1;
                    break;
                case MovingDir.down:
                    dirY = 1;
                    break;
            }
        }

        ///<summary>
        /// グリッドスナップの代替 /
        ///</summary>
        ///<param name="obj">図形</param>
        ///<param name="dir">移動方向</param>
        ///<param name="dx">移動量X</param>
        ///<param name="dy">移動量Y</param>
        public void CalcToNearestGrid(IScanCanvasObject obj, MovingDir dir, out double dx, out double dy)
        {
            // 図形から角度を除く
            var r = obj.ObjFrame.RotatedBounds.Rect;
            // The top-left corner of the rotated bounds is the point that gets snapped.
            var x = r.Left;
            var y = r.Top;

            CalcDir(dir, out double dirX, out double dirY);

            // Scales the unit direction by the grid size. For example, right with GridSize 5 gives
            // dirX 5 and dirY 0.
            var v = GridSize;
            dirX *= v;
            dirY *= v;

            GridSnap(ref x, ref y, r, dirX, dirY);

            // The offset is the snapped corner minus the original. It is (0,0) when snapping is
            // off, because GridSnap then leaves x and y alone.
            dx = x - r.Left;
            dy = y - r.Top;
        }

        ///<summary>
        /// グリッドスナップの代替 /
        ///</summary>
        ///<param name="x">座標X</param>
        ///<param name="y">座標Y</param>
        ///<param name="dir">移動方向</param>
        ///<param name="dx">移動量X</param>
        ///<param name="dy">移動量Y</param>
        public void CalcToNearestGrid(double x, double y, MovingDir dir, out double dx, out double dy)
        {
            dx = 0;
            dy = 0;
            // Returns a zero move when snapping is off.
            if (!this.IsGridSnap)
                return;
            switch (dir)
            {
                case MovingDir.left:
                    // Left and up start one screen pixel before the point, and right and down a
                    // full grid step after it. The clipped position minus the original is the
                    // move.
                    dx = this.mGridSnapper.CalcClipPos(x - OnePixel) - x;
                    break;

                case MovingDir.right:
                    dx = this.mGridSnapper.CalcClipPos(x + GridSize) - x;
                    break;

                case MovingDir.up:
                    dy = this.mGridSnapper.CalcClipPos(y - OnePixel) - y;
                    break;

                case MovingDir.down:
                    dy = this.mGridSnapper.CalcClipPos(y + GridSize) - y;
                    break;
            }
        }

        public void SetMarginAndCalcScaleForMat(UnitVec2 viewMargin, UnitVec2 matMargin)
        {
            // Either part may be null. When both are given, the scale from CalcScaleForMat is the
            // one left in effect, since it runs last.
            if (viewMargin != null)
                this.SetViewMargin(viewMargin.X, viewMargin.Y, viewMargin.Unit);
            if (matMargin != null)
                this.CalcScaleForMat(matMargin.X, matMargin.Y, matMargin.Unit);
        }

        public void ZoomInOnRect(Rect rect)
        {
            // The margin is a third of the longer side. For example, a 300 by 120 rect gets 100.
            var margin = Math.Max(rect.Width, rect.Height) / 3;
            this.ZoomInOnRect(rect, margin);
            this.ScrollToCenter(rect);
        }

        /// <summary>
        /// 切り抜かれたスペースで表示されている矩形を 
        /// </summary>
        /// <param name="rect"> 切り抜かれたスペースで表示されている矩形 </param>
        /// <param name="margin"> 矩形より上下左右に追加する余白を指定 </param>
        private void ZoomInOnRect(Rect rect, double margin, double maxScalePercent = 0)
        {
            this.CanvasSpacer?.Update();

            // Visible width and height in canvas units at the current scale. Since SCALE_PERCENT_K
            // / ScalePercent equals 1 / Scale, this is PhysicalWidth / Scale.
            var tV = this.ScrollView.PhysicalWidth * this.SCALE_PERCENT_K / this.ScalePercent;
            var tH = this.ScrollView.PhysicalHeight * this.SCALE_PERCENT_K / this.ScalePercent;

            var scaleW = (rect.Width + margin) / tV;
            var scaleH = (rect.Height + margin) / tH;

            // These simplify to PhysicalWidth / (rect.Width + margin) and the same for height, so
            // the result does not depend on the current scale. For example, 800 px for 300 + 100
            // gives 2.0, and the smaller axis result wins.
            var s1 = this.Scale / scaleW;
            var s2 = this.Scale / scaleH;
            var newScale = Math.Min(s1, s2);

            if (maxScalePercent > 0)
            {
                // A cap of 100 percent converts to ScaleBase. The Scale setter still clamps the
                // result to min and max afterwards.
                var mv = maxScalePercent / this.SCALE_PERCENT_K;
                if (newScale > mv) newScale = mv;
            }

            this.Scale = newScale;
        }

        /// <summary>
        /// 切り抜かれたスペースで表示されている矩形をビューCanvasのだいたい中央へ移動させる /
        /// </summary>
        /// <param name="rect"> 切り抜かれたスペースで表示されている矩形 </param>
        private void ScrollToCenter(Rect rect)
        {
            // ビューポートの大きさ / The size of the viewport
            var tW = this.ScrollView.PhysicalWidth / 2;
            var tH = this.ScrollView.PhysicalHeight / 2;

            // TinyRectで指定した範囲の中央を、ワークエリア上の位置で表わす /
            // The center of the range specified in TinyRect is represented by the position on the work area
            var origin = this.mCanvasBack.DistanceFromOrigin;
            var l = origin.X + rect.Left;
            var t = origin.Y + rect.Top;
            var xx = l + rect.Width / 2;
            var yy = t + rect.Height / 2;

            // 指定した場所の座標をスクリーン位置に変換 /
            // Converts the coordinates of the specified location to the screen position
            var p = Global.NativeOperator.CanvasToScreen(this.Owner, xx, yy);

            // 目的地を画面の中央に置くような時の、原点との距離を出す /
            // Gives the distance from the origin of the specified location when placing the destination in the center of the screen
            var centerOnCanvas = new DoubleSize(tW, tH);
            // Half the ruler size is added only when the ruler is not visible.
            var rulerSize = (this.CanvasBack.RulerVisible ?
                new DoubleSize(0, 0) :
                this.CanvasBack.GetRulerSize(false, true)) / 2;

            // 移動 /
            // move
            this.ScrollView.ScrollXY(p.X - centerOnCanvas.W + rulerSize.W, p.Y - centerOnCanvas.H + rulerSize.H);
        }

        public void ZoomToDisplayAllShapes()
        {
            // Returns without zooming when the selected layer has no items.
            if (Owner.LayerManager.Selected.Items.Count == 0)
                return;
            var rt = Owner.LayerManager.Selected.GetBoundsOfAllShapes();
            this.ZoomInOnRect(rt);
        }

        public void ZoomToCurrent()
        {
            // All the work happens when a CanvasSettingOnZoom is constructed and disposed around
            // the empty block.
            using (new CanvasSettingOnZoom(this))
            {
            }
        }

        public int DrawImage(byte[] imageData, double left, double top, double width, double height)
        {
            // The bytes are wrapped as a background image by the owner's factory. The returned id
            // is what ClearImage(int) takes.
            return DrawImage(Owner.FreeFormFactory.CreateBackgroundImage(imageData), left, top, width, height);
        }
        public int DrawImage(IBackgroundImage backgroundImage, double left, double top, double width, double height)
        {
            return this.CanvasBack.DrawImage(backgroundImage, left, top, width, height);
        }

        public void ClearImage(int id)
        {
            this.CanvasBack.ClearImage(id);
        }

        public void ClearImage()
        {
            this.CanvasBack.ClearImage();
        }

        public void Clear()
        {
            // Resets the adjust flag and removes every background image.
            this.NeedAdjustPosition = false;
            ClearImage();
        }

        ///<summary>
        ///インクキャンバスを生成 / Create ink canvas
        ///</summary>
        ///<param name="left">新しいマット原点のmmからの左位置　単位はmm / Left position of new Mat origin from mm, unit is mm</param>
        ///<param name="top">新しいマット原点のmmからの上位置　単位はmm / Top position of new Mat origin from mm, unit is mm</param>
        ///<param name="width">インクキャンバス幅　単位はmm / Ink canvas width, unit is mm</param>
        ///<param name="height">インクキャンバス高さ　単位はmm / Ink canvas height, unit is mm</param>
        public void CreateInkCanvas(double left, double top, double width, double height)
        {
            this.CanvasBack.CreateInkCanvas(left, top, width, height);
        }

        ///<summary>
        ///インクキャンバス描画変更 /
        ///</summary>
        ///<param name="DrawMode">描画色の反転リバース</param>
        ///<param name="drawWidth">描画線の太さ 単位はmm</param>
        ///<param name="drawColor">描画線の色</param>
        public void ChangeInkCanvasMode(
            ScanCanvas.ImageTrace.ImageTraceUtils.InkCanvasMode DrawMode,
            int drawWidth,
            int drawHeight,
            string drawColor)
        {
            this.CanvasBack.ChangeInkCanvasMode(DrawMode,drawWidth, drawHeight,drawColor);
        }

        ///<summary>
        ///インクキャンバスを消去 /
        ///</summary>
        public void ClearInkCanvas()
        {
            this.CanvasBack.ClearInkCanvas();
        }

        
        public void Hide()
        {
            // The align mark panel is not hidden here. MatVisible is recorded before it is turned
            // off so Show can restore it.
            this.mCanvasSpacer.Hide();
            this.mCanvas.Hide();
            this.mCanvasSelect.Hide();
            this.mCanvasTop.Hide();
            this.mCanvasBack.Hide();
            this.mCanvasText.Hide();

            this.matVisibilityBeforeMatVisible = this.MatVisible;
            this.MatVisible = false;
        }

        public void Show()
        {
            this.mCanvasSpacer.Show();
            this.mCanvas.Show();
            this.mCanvasSelect.Show();
            this.mCanvasTop.Show();
            this.mCanvasBack.Show();
            this.mCanvasText.Show();

            // The mat is switched back on only if it was visible before Hide.
            if (this.matVisibilityBeforeMatVisible)
                this.MatVisible = true;
        }

        /// <summary>
        /// A plain flag with no counting: one EndUpdate clears it however many BeginUpdate calls
        /// came before.
        /// </summary>
        public bool Updating { get; private set; }

        public void BeginUpdate()
        {
            this.Updating = true;
        }

        public void EndUpdate()
        {
            this.Updating = false;
        }

        public IList<IFigure> ChangedItem { get { return this.mChangedItem.Items; } }

        public void AddStateChangedItem(IFigure item)
        {
            mChangedItem.Add(item);
        }

        public void Update(ChangePropOperation op)
        {
            // Iterates a snapshot, so an item's Update can change mChangedItem without breaking
            // the loop.
            foreach (var item in this.mChangedItem.Items.ToList())
            {
                item.AddElement(UpdateElement.look);
                item.OwnerForm.Update(op);
            }
        }

        public void SetToolModeChangedReceiver()
        {
            // Routes message 1200 to ToolModeChanged, which forwards it to the scroll view.
            this.Owner.MessageCenter.AddReceiver(
                new ReceiverCallback(this.ToolModeChanged),
                new int[] { 1200 });
        }

        /// <summary>
        /// 座標をSelect Panelのローカル座標に変換する /
        /// </summary>
        public DoublePoint ConvertPointToSelect(DoublePoint point)
        {
            // Converts from figure canvas coordinates to the selection panel's local coordinates.
            return this.CanvasView.ConvertPointTo(point, this.CanvasSelect);
        }
    }
}
