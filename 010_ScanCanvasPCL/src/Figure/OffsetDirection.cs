/*
 * Every alias maps to either Outward (0) or Inward (1).
 */
namespace ScanCanvas.Figure
{
	public enum OffsetDirection
	{
		Outward,
		Inward,
		OutOffset = Outward, OutWord = Outward, OD_External = Outward, InOffset = Inward, InWard = Inward,
	}
}
