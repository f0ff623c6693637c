/*
 * Shared color values for free-form lines, and the resource name of the rotate cursor used by the
 * selection UI.
 */
using CURSOR = ScanCanvas.InputDevices.CursorTypes;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public static class ElementLineColor {
		/// <summary>
		/// Selected lines and selected control lines use the same value, so only CONTROL_LINE
		/// differs between the two line states.
		/// </summary>
		public static readonly long SELECTED_LINE = 0xff00ffff;
		public static readonly long CONTROL_LINE = 0xff0000ff;
		public static readonly long SELECTED_CONTROL_LINE = 0xff00ffff;
	}
	
	public static class UISelectionCursorNames {
		public static string RotateCursor {
			get{return "rotate_cursor";}
		}
	}
}
