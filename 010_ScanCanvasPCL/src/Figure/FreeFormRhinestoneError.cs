/*
 * ErrS07 is 2 here but 1 in FreeFormCombinerError; Unknown is 5.
 */
namespace ScanCanvas.Figure
{
	public enum FreeFormRhinestoneError
	{
		None,
		ErrS05,
		ErrS07,
		ErrS23,
		ErrS99,
		E94001 = ErrS05, E94002 = ErrS07, E94003 = ErrS23, E94004 = ErrS99, Unknown,
	}
}
