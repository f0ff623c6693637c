/*
 * Holds what every path section shares: its cut/draw type (null for neither) and its segment data,
 * both fixed once constructed.
 */
using ScanCanvas.Figure;
using CutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType;


namespace ScanCanvas.Fcmx
{
	public class FcmxPathSectionBase
	{
		public CutDrawType? CutDrawType { get; private set; }

		public FcmxLineSegmentSection LineSegmentSection { get; private set; }

		public FcmxPathSectionBase(CutDrawType? cutDrawType, FcmxLineSegmentSection lineSegmentSection)
		{
			this.CutDrawType = cutDrawType;
			this.LineSegmentSection = lineSegmentSection;
		}
	}
}
