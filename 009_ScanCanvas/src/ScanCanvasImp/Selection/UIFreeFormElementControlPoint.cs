/*
 * Draws a free-form control point as a small square path that follows the point's position, sized
 * by this class's own border constants.
 */
namespace ScanCanvas.Selection
{
    using ScanCanvas.Figure;
	using ScanCanvas.Geometry;
	using System.Windows;

	public class UIFreeFormElementControlPoint : UIFreeFormElementPoint, IUIFreeFormElementControlPoint
    {
        /// <summary>
        /// Declared with new, so these constants hide the base point's constants of the same names;
        /// code that uses the base class names still gets the base values.
        /// </summary>
        public new const int BorderWidth = 1;
        public new const int BorderSize = 4;
        public IUIFreeFormElementStartEndPoint StartEndPoint { get; set; }

        public UIFreeFormElementControlPoint(UIFreeFormElementFrame elementFrame, IFreeForm form, PathSegmentCollection figure) :
            base(elementFrame, form, figure)
        {
            pathVM.StrokeThickness = BorderWidth;
            pathVM.StrokeThicknessExpand = 10;
            // Starts the 5 by 5 square at the origin until Update moves it onto the point.
            pathVM.SetRectangleData(0, 0, BorderWidth + BorderSize, BorderWidth + BorderSize);
            NotSelected();
        }

        public override void Update()
        {
            Point p = Util.ToWinPoint(Point);
            // Integer division gives 4/2 + 1/2 + 1 = 2 + 0 + 1 = 3.
            const double del = BorderSize / 2 + BorderWidth / 2 + 1;
            // With del 3, the left edge sits at p.X - 2 and the square is 5 wide, so it spans p.X
            // - 2 to p.X + 3, roughly centred on the point.
            pathVM.SetRectangleData(p.X - del + 1, p.Y - del + 1, BorderWidth + BorderSize, BorderWidth + BorderSize);
        }
    }
}
