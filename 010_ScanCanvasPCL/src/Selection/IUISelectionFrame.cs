/*
 * Selection frame contract: a visibility flag for each handle kind, an IsLimitedSize switch beside
 * a maximum held as a DoubleRange and a minimum held as a DoubleSize, and Hide or Show(lineOnly).
 */
using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface IUISelectionFrame
	{
		RotatedRect RotatedRect { get; }
		void Remove();
		void Update();
		bool PointIsVisible { get; set; }
		bool XPointIsVisible { get; set; }
		bool YPointIsVisible { get; set; }
		bool XYPointIsVisible { get; set; }
		bool MoveAreaIsVisible { get; set; }
		bool RotationPointIsVisible { get; set; }
		bool PathFittingPointIsVisible { get; set; }
		bool IsLimitedSize { get; set; }
		DoubleRange RangeOfMaxSize{ get; set; }
		DoubleSize RangeOfMinSize { get; set; }
		void Hide();
		void Show(bool lineOnly);
	}
}
