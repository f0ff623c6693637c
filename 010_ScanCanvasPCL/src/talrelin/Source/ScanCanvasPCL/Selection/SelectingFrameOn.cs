namespace ScanCanvas.Selection
{
	public enum SelectingFrameOn
	{
		None,
		Point,
		Move,
		RotatePoint
	}
}
