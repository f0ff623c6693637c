/*
 * Contract for editing a free form's nodes. It selects and deselects element points, segments and
 * control lines, inserts and deletes segments, opens or closes the path behind CanOpenPath and
 * CanClosePath, and changes segment types. SelectSegment takes a center and an angle, like
 * IUIFreeFormSelectedLine.Update.
 */
using ScanCanvas.UI.Figure;
using System.Collections.Generic;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface IUIFreeFormElementFrame
	{
		IList<IUIFreeFormElementPoint> GetElementPointList();
		void Update();

		void Update(IEnumerable<IUIFreeFormElementPoint> points);
		void ClearSelectionPoint();
		void SelectPoint(IUIFreeFormElementPoint point);
		void DeselectPointOnly(IUIFreeFormElementPoint point);
		bool ControlPointVisibility { get; set; }

		bool IsControlPointLink { get; set; }

		void InsertSegment();
		/// <summary>
		/// Deletion takes a UIFreeFormElementPointList, not the IEnumerable used elsewhere.
		/// </summary>
		void DeleteSegment(UIFreeFormElementPointList items);
		void SelectSegments(IFreeFormSegment[] segments);
		void SelectSegment(IFreeFormSegment segment, DoublePoint centerPoint, double angle);
		void DeselectSegment(IFreeFormSegment segment);
		void SelectControlLine(IUIFreeFormElementPoint point);
		IEnumerable<IUIFreeFormElementPoint> GetPointsOnSelectedLines();
		/// <summary>
		/// A collection argument binds to this overload; a single point binds to the other
		/// SelectPoint.
		/// </summary>
		void SelectPoint(IEnumerable<IUIFreeFormElementPoint> points);

		IEnumerable<IUIFreeFormElementPoint> GetRepaintPoint(IUIFreeFormElementPoint dragingPoint);
		bool CanClosePath();
		IEnumerable<IFreeFormSegment> GetSelectedSegments();
		bool CanOpenPath();
		void ClosePath();
		void OpenPath();
		void MoveSymmetricalPoint(IUIFreeFormElementPoint point);
		void SetSegmentType(FreeFormSegmentType freeFormSegmentType);
		IEnumerable<IUIFreeFormElementPoint> GetSelectedPoints();
		void DeselectPoint(IUIFreeFormElementPoint point, IFreeFormSegment segment, HashSet<IUIFreeFormElementPoint> selectedPoints);
	}

}
