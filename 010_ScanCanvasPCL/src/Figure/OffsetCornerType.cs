/*
 * OCT_Round and OffsetWithRound equal Round, and OffsetWithBevel equals Bevel.
 */
namespace ScanCanvas.Figure
{
	public enum OffsetCornerType
	{
		Round,
		Bevel,
		OCT_Round = Round, OffsetWithRound = Round, OffsetWithBevel = Bevel,
	}
}
