namespace ScanCanvas.Figure
{
	public enum FreeFormRhinestoneError
	{
		None,
		ErrS05,
		ErrS07,
		ErrS23,
		ErrS99,
	}
}
