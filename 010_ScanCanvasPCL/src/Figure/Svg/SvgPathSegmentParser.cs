/*
 * Converts an SVG path data string into collections of line and cubic Bézier segments.
 * SvgPathBuilder first turns the string into segment objects. Each moveto then opens a new
 * collection that the following segments extend. A close adds a return line when needed and marks
 * the collection closed. Arcs are split into cubic Béziers through the ellipse's center
 * parameterization. Empty collections are dropped, and transforms, when given, are applied last.
 */
using ScanCanvas.Figure.Svg.Pathing;
using ScanCanvas.Figure.Svg.Transforms;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;

namespace ScanCanvas.Figure.Svg
{
	public sealed class SvgPathSegmentParser
	{
		private SvgPathSegmentParser()
		{
		}

		public static PathSegmentCollections Parse(string svgPath, SvgTransformCollection transforms)
		{
			var p = SvgPathBuilder.Parse(svgPath);
			var list = Parse(p);
			if (transforms != null)
			{
				list = transforms.Apply(list);
			}
			return list;
		}

		/// <summary>
		/// State of the open sub-path: its starting point, used for closing, and the point reached
		/// so far.
		/// </summary>
		private class ParsedInfo
		{
			internal PathSegmentCollection Coll { get; }
			internal DoublePoint StartPoint { get; }
			internal DoublePoint CurPoint { get; set; }

			internal ParsedInfo(DoublePoint p)
			{
				this.StartPoint = p;
				this.CurPoint = p;
				this.Coll = new PathSegmentCollection();
			}
		}

		/// <summary>
		/// Any segment arriving while no sub-path is open, before the first moveto or after a close
		/// with no new moveto, is ignored.
		/// </summary>
		internal static PathSegmentCollections Parse(SvgPathSegmentList svgList)
		{
			if (svgList == null) { throw new ArgumentNullException(nameof(svgList)); }
			var segList = new List<PathSegmentCollection>();
			ParsedInfo parsedInfo = null;
			foreach (var seg in svgList)
			{
				var m = seg as SvgMoveToSegment;
				if (m != null)
				{
					parsedInfo = new ParsedInfo(m.Start);
					segList.Add(parsedInfo.Coll);
				}
				else if (parsedInfo != null)
				{
					if (seg is SvgClosePathSegment)
					{
						// Exact comparison: a sub-path that already ends on its start gets no
						// zero-length closing line.
						if (parsedInfo.CurPoint.X != parsedInfo.StartPoint.X || parsedInfo.CurPoint.Y != parsedInfo.StartPoint.Y)
						{

							parsedInfo.Coll.Add(new Line(parsedInfo.CurPoint, parsedInfo.StartPoint));
						}
						parsedInfo.Coll.Closed = true;
						parsedInfo = null;
					}
					else
					{
						var cubic = seg as SvgCubicCurveSegment;
						if (cubic != null)
						{
							parsedInfo.Coll.Add(new Bezier(cubic.Start, cubic.FirstControlPoint, cubic.SecondControlPoint, cubic.End));
							parsedInfo.CurPoint = cubic.End;
						}
						else
						{
							var line = seg as SvgLineSegment;
							if (line != null)
							{
								parsedInfo.Coll.Add(new Line(line.Start, line.End));
								parsedInfo.CurPoint = line.End;
							}
							else
							{
								var quadratic = seg as SvgQuadraticCurveSegment;
								if (quadratic != null)
								{
									// The quadratic segment's two control points are passed
									// straight into a cubic Bézier.
									parsedInfo.Coll.Add(new Bezier(quadratic.Start, quadratic.FirstControlPoint, quadratic.SecondControlPoint, quadratic.End));
									parsedInfo.CurPoint = quadratic.End;
								}
								else
								{
									var arc = seg as SvgArcSegment;
									if (arc != null)
									{
										// The arc conversion updates the current point itself.
										AddToPath(parsedInfo, arc);
									}
								}
							}
						}
					}
				}
			}

			// Iterates backwards so removals don't shift indices still to be checked; for example,
			// a moveto followed by nothing leaves an empty collection.
			for (var i = segList.Count - 1; i >= 0; i--)
			{
				if (segList[i].Count == 0)
				{
					segList.RemoveAt(i);
				}
			}

			return new PathSegmentCollections(segList);
		}

		/// <summary>
		/// arc 좌표 변환은 아래 사이트 참고
		/// http://www.w3.org/TR/SVG11/implnote.html#ArcImplementationNotes
		/// </summary>
		/// <param name="info"></param>
		/// <param name="seg"></param>
		private static void AddToPath(ParsedInfo info, SvgArcSegment seg)
		{
			// A zero-length arc adds nothing and leaves the current point unchanged.
			if (seg.Start.X == seg.End.X)
			{
				if (seg.Start.Y == seg.End.Y)
				{
					// (svg spec 의 default처리는 알아서 하도록, 짧은건 패스)
					return;
				}
			}

			if (seg.RadiusX == 0 || seg.RadiusY == 0)
			{
				info.Coll.Add(new Line(seg.Start.X, seg.Start.Y, seg.End.X, seg.End.Y));
				info.CurPoint = seg.End;
				return;
			}

			// x1t and y1t are half the start-to-end difference, rotated into the ellipse's axis
			// frame.
			var sinTheta = Math.Sin(seg.Angle * Math.PI / 180.0);
			var cosTheta = Math.Cos(seg.Angle * Math.PI / 180.0);
			var x1t = cosTheta * (seg.Start.X - seg.End.X) / 2.0 + sinTheta * (seg.Start.Y - seg.End.Y) / 2.0;
			var y1t = -sinTheta * (seg.Start.X - seg.End.X) / 2.0 + cosTheta * (seg.Start.Y - seg.End.Y) / 2.0;
			double cxt;
			// A negative r means the radii are too small to span both endpoints. They are then
			// scaled up and the center is put at the midpoint. Example: rx=ry=1, start (0,0), end
			// (4,0) and angle 0 give x1t=2 and r=1−4=−3. Then s=√(1+3)=2, so both radii become 2.
			var r = seg.RadiusX * seg.RadiusX * seg.RadiusY * seg.RadiusY - seg.RadiusX * seg.RadiusX * y1t * y1t - seg.RadiusY * seg.RadiusY * x1t * x1t;
			float rx = seg.RadiusX;
			float ry = seg.RadiusY;
			if (r < 0)
			{
				var s = (float)Math.Sqrt(1 - r / (seg.RadiusX * seg.RadiusX * seg.RadiusY * seg.RadiusY));
				rx *= s;
				ry *= s;
				cxt = 0;
			}
			else
			{
				// The sign is negative when the large-arc and sweep flags agree, which picks the
				// center on the matching side of the chord.
				cxt = ((seg.Size == SvgArcSize.Large && seg.Sweep == SvgArcSweep.Positive) || (seg.Size == SvgArcSize.Small && seg.Sweep == SvgArcSweep.Negative) ? -1 : 1) * Math.Sqrt(r / (seg.RadiusX * seg.RadiusX * y1t * y1t + seg.RadiusY * seg.RadiusY * x1t * x1t));
			}
			var cxd = cxt * rx * y1t / ry;
			var cyd = -cxt * ry * x1t / rx;
			// Rotates the center back out of the axis frame and shifts it by the chord midpoint.
			var cx = cosTheta * cxd - sinTheta * cyd + (seg.Start.X + seg.End.X) / 2.0;
			var cy = sinTheta * cxd + cosTheta * cyd + (seg.Start.Y + seg.End.Y) / 2.0;

			var theta = CalculateVectorAngle(1.0, 0.0, (x1t - cxd) / rx, (y1t - cyd) / ry);
			double deltaTheta;
			{
				var ux = (x1t - cxd) / rx;
				var uy = (y1t - cyd) / ry;
				var vx = (-x1t - cxd) / rx;
				var vy = (-y1t - cyd) / ry;
				deltaTheta = CalculateVectorAngle(ux, uy, vx, vy);
			}

			// CalculateVectorAngle returns a value in [0, 2π), so a negative sweep takes the
			// clockwise complement.
			if (seg.Sweep == SvgArcSweep.Negative && deltaTheta > 0)
			{
				deltaTheta -= 2.0 * Math.PI;
			}
			else if (seg.Sweep == SvgArcSweep.Positive && deltaTheta < 0)
			{
				deltaTheta += 2.0 * Math.PI;
			}

			// Each Bézier covers at most a quarter turn; for example, a sweep of π gives 2 pieces
			// and a sweep of 3π/2 gives 3.
			var numSegs = (int)(Math.Ceiling(Math.Abs(deltaTheta / (Math.PI * 0.5))));

			var deltaPhi = deltaTheta / numSegs;
			// Equals 4/3·tan(Δφ/4), the handle length for one piece. For a quarter turn it is
			// about 0.5523.
			var t = 2.6666666666666667 * Math.Sin(deltaPhi / 4) * Math.Sin(deltaPhi / 4) / Math.Sin(deltaPhi / 2);

			var fromVX = seg.Start.X;
			var fromVY = seg.Start.Y;

			for (var i = 0; i < numSegs; i++)
			{
				var cosTheta1 = Math.Cos(theta);
				var sinTheta1 = Math.Sin(theta);
				var theta2 = theta + deltaPhi;
				var cosTheta2 = Math.Cos(theta2);
				var sinTheta2 = Math.Sin(theta2);

				// Each piece ends on the rotated ellipse, with its control points offset along the
				// tangents at both ends and scaled by t.
				var toVX = cosTheta * rx * cosTheta2 - sinTheta * ry * sinTheta2 + cx;
				var toVY = sinTheta * rx * cosTheta2 + cosTheta * ry * sinTheta2 + cy;
				var xControl1 = t * (-cosTheta * rx * sinTheta1 - sinTheta * ry * cosTheta1);
				var yControl1 = t * (-sinTheta * rx * sinTheta1 + cosTheta * ry * cosTheta1);
				var xControl2 = t * (cosTheta * rx * sinTheta2 + sinTheta * ry * cosTheta2);
				var yControl2 = t * (sinTheta * rx * sinTheta2 - cosTheta * ry * cosTheta2);

				info.Coll.Add(new Bezier(fromVX, fromVY, fromVX + xControl1, fromVY + yControl1, toVX + xControl2, toVY + yControl2, toVX, toVY));

				theta = theta2;
				fromVX = (float)toVX;
				fromVY = (float)toVY;
			}
			info.CurPoint = new DoublePoint(fromVX, fromVY);
		}

		/// <summary>
		/// Result is the counterclockwise angle from u to v, in [0, 2π). For example, u=(1,0) and
		/// v=(0,−1) give 2π − π/2 = 3π/2.
		/// </summary>
		private static double CalculateVectorAngle(double ux, double uy, double vx, double vy)
		{
			var ta = Math.Atan2(uy, ux);
			var tb = Math.Atan2(vy, vx);
			return (tb >= ta) ? (tb - ta) : (2.0 * Math.PI - (ta - tb));
		}
	}
}
