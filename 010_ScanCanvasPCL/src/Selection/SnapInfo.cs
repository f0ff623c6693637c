/*
 * Immutable pairing of a canvas object with a point, both set once in the constructor.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public class SnapInfo
	{
		public SnapInfo(IScanCanvasObject obj,DoublePoint pt) {
			Pt = pt;
			Obj = obj;
		}
		
		public DoublePoint Pt {
			get;
			private set;
		}
		public IScanCanvasObject Obj {
			get;
			private set;
		}
	}
}
