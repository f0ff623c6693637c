namespace ScanCanvas.Figure
{
	public enum OffsetSelectedOriginalLine
	{
		None,
		Del,
		Draw,
	}
}
