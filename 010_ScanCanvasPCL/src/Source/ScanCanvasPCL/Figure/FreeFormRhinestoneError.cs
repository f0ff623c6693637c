namespace ScanCanvas.Figure
{
	public enum FreeFormRhinestoneError
	{
		None,
		ErrS05,
		ErrS07,
		ErrS23,
		ErrS99,
		E94001, E94002, E94003, E94004, Unknown,
	}
}
