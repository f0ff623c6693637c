/*
 * Defines a small circular marker for a free-form selection. The constructor styles a PathVm,
 * binds it to a WPF Path and leaves it hidden. The Center and IsVisible setters then move and show
 * it through that view model.
 */
namespace ScanCanvas.Selection
{
    using ScanCanvas.Geometry;
	using ScanCanvas.Structures;
	using ScanCanvas.Vm;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using Point = System.Windows.Point;

	public class UIFreeFormElementAddPoint : UIBaseFreeFormElementAddPoint
    {
		public Path Path { get; private set; }
		protected PathVm pathVM { get; }

		public override bool IsVisible
		{
			set
			{
				pathVM.IsVisible = value;
			}
		}

		/// <summary>
		/// Moves the EllipseGeometry created by SetEllipseData in the constructor. The point is
		/// converted to a WPF point and the size is kept.
		/// </summary>
		public override DoublePoint Center
		{
			set
			{
				(pathVM.Data as EllipseGeometry).Center = Util.ToWinPoint(value);
			}
		}

		public UIFreeFormElementAddPoint() :
			base()
		{
			Path = new Path();
			pathVM = new PathVm();
			// Hit testing is off, so mouse input passes through the marker to whatever lies
			// beneath it.
			pathVM.IsHitTestVisible = false;
			pathVM.SnapsToDevicePixels = true;
			pathVM.StrokeThickness = BorderWidth;
			pathVM.Stroke = PathStroke;
			pathVM.Fill = FillStroke;
			// Both extents are BorderWidth + BorderSize, so the marker is a circle.
			pathVM.SetEllipseData(0, 0, BorderWidth + BorderSize, BorderWidth + BorderSize);
			pathVM.ZIndex = -4;
			PathBinding.Bind(Path, pathVM);
			// The marker stays hidden until a caller sets IsVisible to true.
			IsVisible = false;
		}

		internal int ZIndex { set { pathVM.ZIndex = value; } }
    }
}
