/*
 * Inserting a member shifts every later value away from the numbers in the comments.
 */
namespace ScanCanvas.Figure.UnionDivide
{
	public enum geoLSegType
	{
		LSEG_LEFT,			//	(0)	｜
		LSEG_RIGHT,			//	(1)	｜
		LSEG_BEYOND,		//	(2)	｜
		LSEG_BEHIND,		//	(3)	｜
		LSEG_BETWEEN,		//	(4)	｜
		LSEG_ORIGIN,		//	(5)	｜
		LSEG_DESTINATION	//	(6)	｜
	}
}
