/*
 * Declares the central canvas manager: the layered views built for the canvas, the figures and
 * layers it holds, scale and zoom, mat and work-area setup, grid snapping, ruler and display
 * settings, mouse capture, background images and ink drawing. Figures enter through Add or the
 * AddFreeForm overloads and leave through Remove, while BeginUpdate, EndUpdate, Update and
 * AddStateChangedItem handle changes keyed by ChangePropOperation. Many display properties repeat
 * the names of those on ICanvasBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using System.Runtime.CompilerServices;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas
{
    public interface ICanvasManager : IManagerBase
    {
        IShapeOperatorCanvas CanvasRuler { get; }
        IScrollViewerWrapper ScrollView { get; }
        IPanelWrapper CanvasSpacer { get; }
        ICanvasContainer CanvasView { get; }
        IGridPanel CanvasRoot { get; }
        Canvas.ISelectionCanvasContainer CanvasSelect { get; }
        Canvas.ITopCanvasContainer CanvasTop { get; }
        ICanvasBack CanvasBack { get; }
        IPanelWrapper CanvasAlignMark { get; }
        Canvas.ITextObjectCanvasContainer CanvasText { get; }

        IList<IFigure> Items { get; }
        long BackColor { get; set; }
        long PathPointCreatorFillColor { get; set; }
        long PathPointCreatorStrokeColor { get; set; }

        CanvasMatType Type { get; }
        CanvasMatType TypeForFCM { get; }

        /// <summary>
        /// Inside namespace ScanCanvas this resolves to ScanCanvas.ICollection&lt;T&gt;, not the
        /// System.Collections.Generic type imported above, because members of the enclosing
        /// namespace are found before using-directive imports.
        /// </summary>
        ICollection<ILayer> Layers { get; }

        double OnePixel { get; }
        double Scale { get; set; }
        double ScalePercent { get; set; }
        double MinScalePercent { get; set; }
        double MaxScalePercent { get; set; }

        Rect WorkArea { get; }
        Rect CanvasArea { get; }
        DoublePoint OriginForAdd { get; }
        PathSegmentCollection WorkAreaGeometry { get; }

        Rect[] AlignMarkAreas { get; }

        bool IsInitalizedViewMargin { get; }

        bool MouseInCanvas { get; }
        bool Capturing { get; }

        int Add(IFigure figure);
        int Add(IFigure figure, ICanvasContainer canvas);
        void Remove(IFigure figure);
        void Remove(IFigure figure, ICanvasContainer canvas);
        void AddFreeForm(IFreeForm freeForm, IGroup group);
        /// <summary>
        /// A call AddFreeForm(form, group) binds to the two-parameter overload above, not this one,
        /// because C# prefers the candidate needing no default arguments; these defaults apply only
        /// when at least one flag is passed.
        /// </summary>
        void AddFreeForm(IFreeForm freeForm, IGroup group, bool autoSelect = true, bool autoShow = true, bool updateState = true);
        void AddFreeForm(IFreeForm freeForm, double x, double y, Unit unit, IGroup group, bool autoSelect);
        void AddFreeFormToWorkArea(IFreeForm[] freeForms, IGroup group, double minX, double minY);
        void SetCanvasType(CanvasMatType type);
        /// <summary>
        /// Omitting the unit makes canvasWidth and canvasHeight be read as Unit.sc values.
        /// </summary>
        void SetCanvasTypeFreeSize(CanvasMatType type, double canvasWidth, double canvasHeight, Unit unit = Unit.sc);
        void SetViewMargin(double horz, double vert, Unit unit);
        void AddMat(CanvasMatType type, string filename, string resourceName);
        void AddMat(CanvasMatType type, string filename, string resourceName, double marginX, double marginY, Unit unit);

        bool GridVisible { get; set; }
        bool CutAreaVisible { get; set; }
        bool MatVisible { get; set; }
        bool AlignMarkVisible { get; set; }
        bool AlignMarkActuallyVisible { get; }
        long GridColor { get; set; }
        bool BorderVisible { get; set; }
        long BorderColor { get; set; }
        CanvasBackLineType BorderType { get; set; }
        CanvasBackLineType GridType { get; set; }
        double GridSize { get; set; }
        Unit GridSizeUnit { get; set; }

        bool IsGridSnap { get; set; }
        /// <summary>
        /// The snap methods adjust x and y in place through ref; GridSnap also takes a Rect and
        /// direction components, and GridSnapStretch takes an object and a PointPosition.
        /// </summary>
        void GridSnap(ref double x, ref double y, Rect r, double dirX, double dirY);
        void GridSnapSimple(ref double x, ref double y);
        void GridSnapStretch(ref double x, ref double y, IScanCanvasObject obj, PointPosition pos);

        bool RulerVisible { get; set; }
        Unit RulerUnit { get; set; }
        RulerIndicaterPosition RulerIndicaterPositionForVertical { get; set; }
        int RulerScale { get; set; }

        bool ScrollEnabled { get; set; }
        bool NeedAdjustPosition { get; set; }


        DoublePoint TopLeft { get; } //表示されてる見た目左上


        int DrawImage(Byte[] imageData, double left, double top, double width, double height);
        int DrawImage(IBackgroundImage backgroundImage, double left, double top, double width, double height);

        void ClearImage(int id);
        void ClearImage();

        void Clear();

        void EndDrag();

        long SelectingBorderColor { get; set; }
        long SelectingAreaColor { get; set; }

        void CalcScaleForMat(double marginX, double marginY, Unit unit);
        void CalcScaleForArtboard(double marginX, double marginY, Unit unit);
        void SetMarginAndCalcScaleForMat(UnitVec2 viewMargin, UnitVec2 matMargin);
        void ZoomInOnRect(Rect rect);
        void ZoomToDisplayAllShapes();
        void ZoomToCurrent();

        /// <summary>
        /// canvas_spacer と select_area の 位置合わせをするために
        /// </summary>
        DoublePoint ConvertPointToSelect(DoublePoint point);
        void SetGridSize(double size, Unit unit);
        /// <summary>
        /// The offset comes back through out dx and dy; one overload starts from an object, the
        /// other from an x, y point, both with a MovingDir.
        /// </summary>
        void CalcToNearestGrid(IScanCanvasObject obj, MovingDir dir, out double dx, out double dy);
        void CalcToNearestGrid(double x, double y, MovingDir dir, out double dx, out double dy);

        void ClearSelection();

        /// <summary>
        /// Takes the mouse event arguments that start the capture; Capturing reports the state and
        /// ReleaseMouse is the counterpart.
        /// </summary>
        void CaptureMouse(SCMouseEventArgs e);

        void ReleaseMouse();

        event SCMouseEventHandler MouseDown;
        event SCMouseEventHandler MouseUp;
        event SCMouseEventHandler MouseDoubleClick;
        event SCMouseEventHandler MouseEnter;
        event SCMouseEventHandler MouseLeave;
        event SCCanvasEventHandler ScaleChanged;
        event AddingFreeFormHandler AddingFreeForm;

        void CreateInkCanvas(double left, double top, double width, double height);
        /// <summary>
        /// Defaults of 0, 0 and null let callers switch mode without giving a size or color;
        /// ICanvasBack's declaration of this method has none.
        /// </summary>
        void ChangeInkCanvasMode(ImageTrace.ImageTraceUtils.InkCanvasMode DrawMode, int drawWidth = 0, int drawHeight = 0, string drawColor = null);
        void ClearInkCanvas();

        void Hide();
        void Show();
        void SetToolModeChangedReceiver();

        bool Updating { get; }
        /// <summary>
        /// BeginUpdate and EndUpdate bracket a batch of changes, with Updating readable in between;
        /// Update takes the kind of change and AddStateChangedItem a single figure.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
        void Update(ChangePropOperation op);
        void AddStateChangedItem(IFigure item);
    }
}
