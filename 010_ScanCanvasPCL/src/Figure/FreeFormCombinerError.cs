/*
 * E92001 to E92004 alias values 1 to 4, so Unknown becomes 5.
 */
namespace ScanCanvas.Figure
{
	public enum FreeFormCombinerError
	{
		None,
		ErrS07,
		ErrS12,
		ErrS22,
		ErrC01,
		E92001 = ErrS07, E92002 = ErrS12, E92003 = ErrS22, E92004 = ErrC01, Unknown,
	}
}
