/*
 * Selected segment of a PathSegmentCollection. Update takes a center point and an angle, and the
 * segment type can be changed.
 */
using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface IUIFreeFormSelectedLine
	{
		PathSegmentCollection Figure { get; }
		IFreeFormSegment Segment { get; }
		void Update(DoublePoint centerPoint, double angle);
		void SetSegmentType(FreeFormSegmentType freeFormSegmentType);
	}
}
