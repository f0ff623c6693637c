/*
 * Solid is 0 and therefore the default; Dot is 1.
 */
namespace ScanCanvas.Figure
{
	public enum PenStyle
	{
		Solid, Dot
	}
}
