namespace ScanCanvas.Figure
{
	public enum FreeFormOffsetLineError
	{
		None,
		ErrS06,
		ErrS13,
		ErrS22,
	}
}
