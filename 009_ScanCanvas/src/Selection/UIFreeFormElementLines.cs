/*
 * Draws the free-form selection outline as a WPF Path and turns mouse input on it into calls to
 * the base class handlers. The constructor styles a PathVm, wires its mouse events and binds it to
 * the Path. Each handler builds an SCElementLineMouseEventArgs and stores the handler's result in
 * e.Handled. InnerUpdate swaps in new geometry, and SetCursor and ClearCursor manage a cross
 * cursor that is tied to this Path.
 */
namespace ScanCanvas.Selection
{
    using ScanCanvas.Geometry;
	using static ScanCanvas.Global;
	using ScanCanvas.InputDevices;
	using ScanCanvas.Structures;
	using ScanCanvas.Vm;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Shapes;
	using PathGeometry = ScanCanvas.Geometry.PathGeometry;
	using InputDevices = ScanCanvas.Global.InputDevices;


	public class UIFreeFormElementLines : UIBaseFreeFormElementLines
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

		public UIFreeFormElementLines(UIBaseFreeFormElementFrame frame, IFreeForm form) : 		
			base(frame, form)
		{
			Path = new Path();
			pathVM = new PathVm();
			pathVM.Stroke = PathStroke;		
			pathVM.StrokeThickness = BorderWidth;
			pathVM.StrokeThicknessExpand = StrokeThicknessExpand;
			// The line join is set on the Path itself rather than on the view model.
			Path.StrokeLineJoin = PenLineJoin.Round;
			pathVM.SnapsToDevicePixels = true;
			pathVM.Transparency = true;
			// The left and right buttons both go to the same OnMouseDown with the same kind of
			// arguments.
			pathVM.MouseLeftButtonDown += (object sender, MouseButtonEventArgs e) =>
			{							
				e.Handled = OnMouseDown(sender, CreateArgs(e));
			};
			pathVM.MouseRightButtonDown += (object sender, MouseButtonEventArgs e) =>
			{
				e.Handled = OnMouseDown(sender, CreateArgs(e));
			};
			pathVM.MouseEnter += (object sender, MouseEventArgs e) =>
			{
				e.Handled = OnMouseEnter(sender, CreateArgs(e));
			};
			// Every move calls OnMouseEnter again, so hover handling runs again at each new
			// pointer position.
			pathVM.MouseMove += (object sender, MouseEventArgs e) =>
			{
				e.Handled = OnMouseEnter(sender, CreateArgs(e));
			};
			pathVM.MouseLeave += (object sender, MouseEventArgs e) =>
			{
				e.Handled = OnMouseLeave();
			};
			PathBinding.Bind(Path, pathVM);		
		}

		
		protected override void InnerUpdate(PathGeometry geometry)
		{
			pathVM.Data = Util.ToNativePathGeometry(geometry);
		}

		/// <summary>
		/// The cross cursor is always assigned to the Path. When global is true, the device-wide
		/// cursor is also reset to an arrow.
		/// </summary>
		protected override void SetCursor(bool global)
		{
			if (global) InputDevices.Mouse.Cursor = CursorTypes.Arrow;
			InputDevices.Mouse.UserCursor.Assign(CursorTypes.Cross, Path);
		}

		/// <summary>
		/// Undoes SetCursor. The global cursor goes back to Default and the Path's cursor
		/// assignment is removed.
		/// </summary>
		protected override void ClearCursor()
		{
			InputDevices.Mouse.Cursor = CursorTypes.Default;
			InputDevices.Mouse.UserCursor.Unassign(Path);
		}

		/// <summary>
		/// The args are tied to this FreeForm, and MouseDevice fills in their mouse details from
		/// the WPF event, relative to the Path.
		/// </summary>
		private SCElementLineMouseEventArgs CreateArgs(MouseEventArgs e)
		{
			SCElementLineMouseEventArgs arg = new SCElementLineMouseEventArgs(FreeForm);
			global::ScanCanvas.InputDevices.MouseDevice.SetMouseArgsProperties(FreeForm.Manager, arg, Path, e);
			return arg;
		}

		internal int ZIndex { set { pathVM.ZIndex = value; } }
    }
}
