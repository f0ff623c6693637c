/*
 * Node or control point of a free form, tied to its PathSegmentCollection and its segment
 * relations, with related and opposite points held in HashSets. It exposes both Coordinate and
 * Point, moves in a given Unit, and has write-only visibility.
 */
using System.Collections.Generic;
using ScanCanvas.Figure;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface IUIFreeFormElementPoint
	{
		IFreeForm FreeForm { get; }
		PathSegmentCollection Figure { get; }
		FreeFormPointRelationList Segments { get; }
		HashSet<FreeFormPointRelation> RelationPoints { get; }
		HashSet<FreeFormPointRelation> OppositePoints { get; }

		bool IsControlPoint { get; }
		DoublePoint Coordinate { get; }
		bool IsSelected { get; }
		IList<IUIFreeFormBezierControlLine> Lines { get; }
		void MoveBy(double x, double y, Unit unit);
		DoublePoint Point { get; }
		IFreeFormSegment GetSelectionSegment();

		void SetSelected(bool isSelected);
		bool IsVisible { set; }
		void Update();
	}
}
