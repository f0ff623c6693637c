namespace ScanCanvas.Figure
{
	public enum OffsetDirection
	{
		Outward,
		Inward,
	}
}
