/*
 * Contract for one line or Bezier piece of a free-form path. It offers bounds, length,
 * intersection and point-and-angle queries, plus transforms that each return an IFreeFormSegment,
 * so calls chain, as in seg.MoveBy(3, 4).ChangeScale(2). MathNet types carry the matrix, the angle
 * and the Polygon2D.
 */
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using MathNet.Numerics.LinearAlgebra;

namespace ScanCanvas.Figure
{
	/// <summary>
	/// Line is 0, so default(FreeFormSegmentType) is Line.
	/// </summary>
	public enum FreeFormSegmentType
	{
		Line,
		Bezier,
	}

	public interface IFreeFormSegment : IPathSegment, ICollectable
	{
		Rect Bounds { get; }
		Rect ControlPointBounds { get; }
		IFreeFormSegment Clone();
		void Assign(IFreeFormSegment freeFormSegment);
		IFreeFormSegment Convert(Func<DoublePoint, DoublePoint> func);
		IFreeFormSegment Rotate(DoublePoint centerPoint, double angle);
		IFreeFormSegment ChangeScale(double scale);
		IFreeFormSegment MoveBy(double x, double y);
		IFreeFormSegment TransformBy(Matrix<double> m);
		IFreeFormSegment Convert(AffineTransform affineTransform);
		bool IsPoint();
		IEnumerable<IFreeFormSegment> Divide();
		IFreeFormSegment ChangeSegmentType();
		bool IntersectsWith(IFreeFormSegment seg);
		double Length { get; }
		IFreeFormSegment Reverse();
		Tuple<DoublePoint, Angle> GetPointAndAngle(double position);
		Tuple<double,double> GetPosition(DoublePoint point);
		DoublePoint StartPoint { get; set; }
		Polygon2D Polygon { get; set; }
	}
}
