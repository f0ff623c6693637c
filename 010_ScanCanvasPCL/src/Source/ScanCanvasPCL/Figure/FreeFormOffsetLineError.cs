namespace ScanCanvas.Figure
{
	public enum FreeFormOffsetLineError
	{
		None,
		ErrS06,
		ErrS13,
		ErrS22,
		SpacingNG = ErrS06, NoFreeFormLineSelected = ErrS13, NoFigureSelected = ErrS22,
	}
}
