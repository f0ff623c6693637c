/*
 * Declares a free-form canvas object: a selectable, collectable shape wrapping one IFigure. It
 * exposes size, stroke and fill colors, line and pierce settings, and text path data. Flags
 * classify it as text, rhinestone, image, guide line or a normal object. Geometry changes go
 * through point moves, corner-anchored moves and stretching from the origin. Segment insertion and
 * Update with a ChangePropOperation are also available.
 */
namespace ScanCanvas
{
    using ScanCanvas.Figure;
    using ScanCanvas.Geometry;
    using ScanCanvas.Structures;
    using System.Collections.Generic;
    using ScanCanvas.Text;

    public interface IFreeForm : IScanCanvasObject, ISelectable, ICollectable
    {
        IFigure Figure { get; }

        double Width { get; } // 枠の幅
        double Height { get; } // 枠の高さ

        int StrokeThickness { get; }

        /// <summary>
        /// StrokeColor and FillColor are settable longs here, so unlike IFigure.FillColor the fill
        /// cannot be null. The Original color properties next to them are read-only.
        /// </summary>
        long StrokeColor { get; set; }
        long FillColor { get; set; }

        long OriginalFillColor { get; }
        long OriginalStrokeColor { get; }

        double PierceSpacing { get; }

        bool Visible { get; set; }

        LineProperty LineProp { get; }

        FreeFormElement Element { get; }

        TextPath TextPath { get; set; }

        bool IsTextObject { get; }

        double TextScaleX { get; }
        double TextScaleY { get; }

        bool AlwaysSelected { get; set; }

        bool IsSelectable { get; }

        bool IsPierce { get; set; }

        bool IsRhinestone { get; }

        bool IsImage { get; }

        bool IsGuideLine { get; }

        bool IsNormalObject { get; }

        bool HitTestByBounds { get; }

        void Show();
        void Remove();

        bool IsBlank();

        /// <summary>
        /// MovePointBy takes the offset plus two collections of FreeFormPointRelation: the points
        /// themselves and their opposite points.
        /// </summary>
        void MovePointBy(double dx, double dy, IEnumerable<FreeFormPointRelation> points, IEnumerable<FreeFormPointRelation> oppositePoints);

        PathGeometry GetPathData();

        void MoveToTopLeft(DoublePoint topLeft);
        void MoveToTopRight(DoublePoint topRight);

        void StretchByRateFromOrigin(double scaleX, double scaleY);

        void Update(ChangePropOperation op);

        void UpdateFigurePoint();

        void InsertSegment(IEnumerable<IFreeFormSegment> segments);

        void ChangeAngleAndFigures(double angle, IRestoreData restoreData);
    }
}
