/*
 * CROSSING is 0 and the default; TOUCHING is 1 and INESSENTIAL is 2.
 */
namespace ScanCanvas.Figure.UnionDivide
{
	public enum SegEdgeType
	{
		CROSSING,
		TOUCHING,
		INESSENTIAL
	}
}
