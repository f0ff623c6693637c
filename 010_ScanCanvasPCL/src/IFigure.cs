/*
 * Declares the drawable figure behind a shape. It covers the affine matrix transform, geometry,
 * bounds, stroke and fill style, mouse and key events, and the owning manager. Interactive edits
 * are split into begin and end calls. BeginMoving, BeginStretch and BeginRotate each take the same
 * three flags for rotating, stretching and moving, plus a center point and a canvas object. They
 * are matched by EndMoving, EndStretch and EndRotate. GetActualPathGeometry takes that same flag
 * set. A figure gets its manager through SetManager or Clone, and its free form through OwnerForm.
 */
namespace ScanCanvas
{
    using ScanCanvas.Figure;
    using ScanCanvas.Geometry;
    using ScanCanvas.InputDevices;
    using ScanCanvas.Structures;
    using System;
    using System.Collections.Generic;
    using Text;
    using Tuple = System.Tuple<double, double, double, double, double, double>;
    using Group;

    public interface IFigure : ICollectable, IUpdatable
    {

        /// <summary>
        /// Both methods take the six matrix coefficients in the order m11, m12, m21, m22, offsetX,
        /// offsetY. SetMatrixTransform also has a dpiAware flag that defaults to true.
        /// </summary>
        void ApplyMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY);
        void SetMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY, bool dpiAware = true);
        Tuple GetMatrixValue();


        bool IsImage { get; }

        string Base64Image { get; }
        string Base64ImageTransformed { get; }
        string Base64ThumbnailImage { get; }
        /// <summary>
        /// One StretchByRate overload takes an isStretching flag, an anchor PointPosition and the
        /// previous point. The other takes a fixed point and a rotation angle instead.
        /// </summary>
        void StretchByRate(double scaleX, double scaleY, bool isStretching, PointPosition pos, DoublePoint oldPoint);

        void StretchByRate(double scaleX, double scaleY, DoublePoint fixPoint, double rotationAngle);

        void RotateBy(bool isRotating, double angle, DoublePoint centerPoint);

        /// <summary>
        /// InnerMoveBy takes the offset in a given unit together with the isStretching and isMoving
        /// flags.
        /// </summary>
        void InnerMoveBy(double dx, double dy, UnitConverter.Unit unit, bool isStretching, bool isMoving);

        void EndMoving();

        void BeginMoving(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject);

        void EndStretch();

        /// <summary>
        /// EndStretch has a parameterless form and a form that takes a rotation angle and a center
        /// point.
        /// </summary>
        void EndStretch(double rotationAngle, DoublePoint center);

        void BeginStretch(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject);

        void EndRotate();


        void BeginRotate(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject);


        PathGeometry GetActualPathGeometry(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject);

        void UpdateToActualFigure(double angle, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject);

        T GetNativeShape<T>() where T : class;

        PathSegmentCollections Figures { get; }

        PathSegmentCollections ActualFigures { get; }

        void UpdateSegmentsCoordinate(PathGeometry geometry, ChangePropOperation op);

        PathGeometry GetFigureGeometry();

        /// <summary>
        /// ChangeAngleAndFigures receives an IRestoreData, which carries both path figures and a
        /// matrix tuple. IFreeForm declares the same method.
        /// </summary>
        void ChangeAngleAndFigures(double angle, IRestoreData restoreData);

        bool ContainsPoint(DoublePoint pos);

        void InsertSegment(IEnumerable<IFreeFormSegment> segments);

        bool IsBlank();

        void Rotate(double angle, DoublePoint centerPoint);

        Rect GetBounds();

        Rect GetActualBounds();

        void SetManager(IManager manager);

        FigureType Type { get; }

        IManager Manager { get; }

        CursorTypes Cursor { get; }

        /// <summary>
        /// Clone takes the target manager, so a copy can belong to a different IManager.
        /// addToCanvas defaults to true.
        /// </summary>
        IFigure Clone(IManager manager, bool addToCanvas = true);

        void ResetZIndex();

        double Width { get; set; }
        double Height { get; set; }
        double Angle { get; set; }

        int ZIndex { get; set; }
        bool Visible { get; set; }

        /// <summary>
        /// StrokeColor is a long, while FillColor is a nullable long and so may hold no value at
        /// all.
        /// </summary>
        long StrokeThickness { get; set; }
        long StrokeColor { get; set; }
        long? FillColor { get; set; }

        double[] StrokeDashArray { get; set; }

        bool Transparency { get; set; }

        double StrokeMiterLimit { get; set; }



        /// <summary>
        /// Mouse events use SCMouseEventHandler, cursor queries use SCQueryCursorEventHandler and
        /// key events use SCKeyEventHandler. OnMouseLeftButtonUp is also public and takes the same
        /// sender and argument pair.
        /// </summary>
        event SCMouseEventHandler MouseLeftButtonDown;
        event SCMouseEventHandler MouseLeftButtonUp;
        event SCMouseEventHandler MouseRightButtonDown;
        event SCMouseEventHandler MouseRightButtonUp;
        event SCMouseEventHandler MouseMove;
        event SCMouseEventHandler MouseEnter;
        event SCMouseEventHandler MouseLeave;
        event SCMouseEventHandler MouseDoubleClick;
        event SCQueryCursorEventHandler SCQueryCursor;
        event SCKeyEventHandler KeyDown;
        event SCKeyEventHandler KeyUp;


        void Destroy();

        void SetGeometryData(PathGeometry pathGeometry, FillRule fillRule);

        void UpdatePerforating(PathSegmentCollections geo);

        void SetSelectable(bool canSelect);

        /// <summary>
        /// ClipImage takes a rectangle as x, y, w and h, while CropImage takes a path geometry.
        /// </summary>
        void ClipImage(double x, double y, double w, double h);

        void CropImage(PathGeometry geo);

        IFreeForm OwnerForm { get; set; }

        bool Locked { get; set; }

        void OnMouseLeftButtonUp(object sender, SCMouseEventArgs e);
    }
}
