namespace ScanCanvas.Figure
{
	public enum OffsetCornerType
	{
		Round,
		Bevel,
	}
}
