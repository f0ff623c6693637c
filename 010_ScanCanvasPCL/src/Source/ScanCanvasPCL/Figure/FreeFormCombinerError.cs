namespace ScanCanvas.Figure
{
	public enum FreeFormCombinerError
	{
		None,
		ErrS07,
		ErrS12,
		ErrS22,
		ErrC01,
		E92001, E92002, E92003, E92004, Unknown,
	}
}
