/*
 * Declares the common surface of each object on the canvas, free form or group alike. It covers
 * name and the visible, locked and angle state, and links to its manager, layer and parent
 * container. It adds type tests with matching casts, cloning, and editing operations for moving,
 * stretching, rotating, flipping, styling and text font changes. Geometric and size operations
 * take a UnitConverter.Unit with each value. PropertyChanged is the event it exposes for property
 * changes.
 */
namespace ScanCanvas
{
    using ScanCanvas.Figure;
    using ScanCanvas.Geometry;
    using ScanCanvas.Structures;
    using ScanCanvas.Text;


    public interface IScanCanvasObject : ISelectable, ICollectable
    {
        string Name { get; set; }


        bool Visible { get; set; }
        bool Locked { get; set; }

        double Angle { get; set; }

        bool NeedMessage { get; set; }

        IManager Manager { get; }

        ILayer ParentLayer { get; set; }

        IBaseSCObjectContainer Parent { get; }

        SCObjectFrame ObjFrame { get; }

        PathGeometry FramePathGeometry { get; }

        bool IsPathFitting { get; }

        /// <summary>
        /// IsGroup and IsFreeForm pair with AsGroup and AsFreeForm, so a caller can test first and
        /// then cast.
        /// </summary>
        bool IsGroup();

        bool IsRhinestoneGroup();
        bool IsReadyMadeRhinestoneGroup();
        bool IsOrderMadeRhinestoneGroup();

        bool IsFreeForm();
        IFreeForm AsFreeForm();
        IGroup AsGroup();

        IFigure GetFigure();

        void FastRemove();

        /// <summary>
        /// Equals is redeclared here, so it is part of the contract seen through IScanCanvasObject.
        /// </summary>
        bool Equals(object obj);

        IScanCanvasObject Clone(IManager manager, bool needMessage);

        void BeforeRemoveByContainer();

        void StretchByRate(double scaleX, double scaleY, PointPosition pos);

        void StretchBySize(double width, double height, PointPosition pos, UnitConverter.Unit unit);

        void Rotate(double angle);

        /// <summary>
        /// RotateBy takes an optional nullable center point defaulting to null, while Rotate takes
        /// only an angle.
        /// </summary>
        void RotateBy(double angle, DoublePoint? centerPoint = null);



        DoubleSize StretchSizeByMoveSelectionPoint(double x, double y, PointPosition Position);

        void SetFillColor(long color);
        void SetStrokeColor(long color);
        void SetLineCutDraw(LineProperty.CutDrawType cutDraw);
        void SetLineType(LineProperty.LineType line);
        /// <summary>
        /// SetStrokeThickness defaults its unit to Unit.sc, as MoveBy does, while Move,
        /// StretchBySize and SetPierceSpacing require the unit.
        /// </summary>
        void SetStrokeThickness(double thickness, UnitConverter.Unit unit = UnitConverter.Unit.sc);

        void SetPierceSpacing(double spacing, UnitConverter.Unit unit);

        IScanCanvasObject FindScanCanvasObjectByName(string name);

        void Move(double x, double y, UnitConverter.Unit unit);

        void MoveBy(double dx, double dy, UnitConverter.Unit unit = UnitConverter.Unit.sc);

        void FlipHorizontal();

        void FlipVertical();

        void MoveByCentralCoordinate(double x, double y, UnitConverter.Unit unit);

        double GetAngleWithGroup();

        Rect GetBoundsWithGroup();

        event SCObjectEventHandler PropertyChanged;

        void ChangeFontInfo(FontInfo fontInfo);

        void ChangeLetterSpacing(double letterSpacing, UnitConverter.Unit unit);
    }
}
