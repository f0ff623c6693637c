/*
 * The Frame aliases equal Point, Move and RotatePoint; None is 0.
 */
namespace ScanCanvas.Selection
{
	public enum SelectingFrameOn
	{
		None,
		Point,
		Move,
		RotatePoint,
		FramePoint = Point, FrameLineArea = Move, FrameRotationPoint = RotatePoint,
	}
}
