/*
 * Rectangle exposed as SelectingRect: SetSize sizes it, and Bounds reports its extent.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
	public interface ISelectingRect : INativeShapeOwner
	{
		void SetSize(double width, double height);
		Rect Bounds { get; }
	}
}
