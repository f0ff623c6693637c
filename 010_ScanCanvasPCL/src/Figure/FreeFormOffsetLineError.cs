/*
 * Aliases reuse values 1 to 3: NoFreeFormLineSelected is 1, SpacingNG is 2 and NoFigureSelected is
 * 3.
 */
namespace ScanCanvas.Figure
{
	public enum FreeFormOffsetLineError
	{
		None,
		ErrS06,
		ErrS13,
		ErrS22,
		SpacingNG = ErrS13, NoFreeFormLineSelected = ErrS06, NoFigureSelected = ErrS22,
	}
}
