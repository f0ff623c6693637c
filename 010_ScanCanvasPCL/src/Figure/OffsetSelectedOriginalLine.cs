/*
 * Aliases map by value: OSOL_NoEffect equals Del (1), while Leave and OSOL_Left equal None.
 */
namespace ScanCanvas.Figure
{
	public enum OffsetSelectedOriginalLine
	{
		None,
		Del,
		Draw,
		Delete = Del, Leave = None, SetToDraw = Draw, BecomeFreeFormLine = Draw, OSOL_Left = None, OSOL_NoEffect = Del, OSOL_ChangeToCutLine = Draw,
	}
}
