namespace ScanCanvas.Figure
{
	public enum WeedBoxType
	{
		EXTERNAL_OFFSET,
		FIXED_SIZE,
		RECURSIVE,
	}
}
