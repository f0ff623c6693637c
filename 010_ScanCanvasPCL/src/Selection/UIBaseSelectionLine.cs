/*
 * Abstract base for a selection outline; a subclass supplies visibility, the path setter and its
 * native shape.
 */
using ScanCanvas.Structures;
using ScanCanvas.Geometry;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionLine : INativeShapeOwner
	{
		//描画の１ 表示・非表示
		public abstract bool IsVisible {get;set;}
		//描画の2 データ
		public abstract PathGeometry Data {set;}
		public abstract object NativeShape { get; }
		
		protected const long BorderColor = 0xff0000ff;
		protected const int BorderWidth = 1;
	
	}
}
