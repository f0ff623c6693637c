namespace ScanCanvas.Figure
{
	public enum FreeFormCombinerError
	{
		None,
		ErrS07,
		ErrS12,
		ErrS22,
		ErrC01,
	}
}
