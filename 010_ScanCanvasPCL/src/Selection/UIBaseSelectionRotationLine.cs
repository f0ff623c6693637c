/*
 * Abstract base for a rotation line; a subclass supplies visibility, its native shape, and the
 * drawing between the two points passed to SetPoint.
 */
using ScanCanvas.Structures;
using ScanCanvas.Geometry;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionRotationLine : INativeShapeOwner
	{
		//--- 各クラスからセットされる
		public abstract bool IsVisible {
			get;
			set;
		}
		public abstract void SetPoint(DoublePoint point1, DoublePoint point2);

		public abstract object NativeShape { get; }
		
		protected const long BorderColor = 0xff0000ff;
		protected const int BorderWidth = 2;
		
		//-----
		
	}
}
