/*
 * Converts one path outline, held as an FcmxSegmentList of Line or Bezier segments, between the
 * figure form, the XML model (Fcmxcore.Outline) and the binary save model (Outline). Incoming data
 * carries only end and control points. FromXml and FromFcm therefore first flatten it to a point
 * list, and ParseLinePoints or ParseBezierPoints rebuild the segments by chaining each one from
 * the previous end, beginning at the start point the caller passes in. Outgoing conversions read
 * the segment list back, and Convert returns a new transformed outline instead of changing this
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Fcm;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using Outline = Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline;


namespace ScanCanvas.Fcmx
{
	public class FcmxOutline
	{
		public FcmxOutline(FcmxSegmentList segmentList)
		{
			this.SegmentList = segmentList;
		}

		/// <summary>
		/// 1 when the list holds Bezier segments and 0 otherwise; ToFcm reads 0 as Line and any
		/// other value as Bezier.
		/// </summary>
		public int OutlineControlCode
		{
			get
			{
				return this.SegmentList.Segment == FcmxSegmentList.SegmentType.Bezier ? 1 : 0;
			}
		}

		public int NumberOfLines
		{
			get
			{
				return this.SegmentList.NumberOfLines;
			}
		}

		/// <summary>
		/// End point of the last segment; the list must hold at least one segment, because an empty
		/// list makes the index -1.
		/// </summary>
		public DoublePoint End
		{
			get
			{
				return this.SegmentList.SegmentList[this.SegmentList.SegmentList.Count - 1].EndPoint;
			}
		}

		public FcmxSegmentList SegmentList { get; private set; }

		/// <summary>
		/// Each Line contributes only its end point, and each Bezier its two control points and its
		/// end point. Start points are dropped because each segment begins where the previous one
		/// ends. Segments of any other type are skipped, and an unlisted segment type leaves
		/// OutlineControlCode at its default.
		/// </summary>
		public static Fcmxcore.Outline ToXml(FcmxSegmentList SegmentList)
		{
			var outline = new Fcmxcore.Outline();
			switch (SegmentList.Segment)
			{
				case FcmxSegmentList.SegmentType.Line:
					outline.OutlineControlCode = Fcmxcore.Outline.LineType.Line;
					break;
				case FcmxSegmentList.SegmentType.Bezier:
					outline.OutlineControlCode = Fcmxcore.Outline.LineType.Bezier;
					break;
				default:
					break;
			}

			foreach (var lineSegment in SegmentList.SegmentList)
			{
				var line = lineSegment as Line;
				if (line != null)
				{
					var segmentLine = new Fcmxcore.SegmentLine();
					segmentLine.X = line.EndPoint.X;
					segmentLine.Y = line.EndPoint.Y;
					var segmentLineOrBezier = new Fcmxcore.SegmentLineOrBezier();
					segmentLineOrBezier.Line = segmentLine;
					outline.LineOrBeziers.Add(segmentLineOrBezier);
				}
				else
				{
					var bezier = lineSegment as Bezier;
					if (bezier != null)
					{
						var segmentBezier = new Fcmxcore.SegmentBezier();
						segmentBezier.Control1X = bezier.ControlPoint1.X;
						segmentBezier.Control1Y = bezier.ControlPoint1.Y;
						segmentBezier.Control2X = bezier.ControlPoint2.X;
						segmentBezier.Control2Y = bezier.ControlPoint2.Y;
						segmentBezier.EndX = bezier.EndPoint.X;
						segmentBezier.EndY = bezier.EndPoint.Y;
						var segmentLineOrBezier = new Fcmxcore.SegmentLineOrBezier();
						segmentLineOrBezier.Bezier = segmentBezier;
						outline.LineOrBeziers.Add(segmentLineOrBezier);
					}
				}
			}

			return outline;
		}

		internal static FcmxOutline FromXml(Fcmxcore.Outline outline, DoublePoint startPoint)
		{
			// Flattened list in document order: one point per line element and three points
			// (control 1, control 2, end) per Bezier element.
			var combinedList = new List<DoublePoint>();
			foreach (var e in outline.LineOrBeziers)
			{
				if (e.Line != null)
				{
					combinedList.Add(new DoublePoint(e.Line.X, e.Line.Y));
				}
				else if (e.Bezier != null)
				{
					combinedList.Add(new DoublePoint(e.Bezier.Control1X, e.Bezier.Control1Y));
					combinedList.Add(new DoublePoint(e.Bezier.Control2X, e.Bezier.Control2Y));
					combinedList.Add(new DoublePoint(e.Bezier.EndX, e.Bezier.EndY));
				}
			}

			// The outline's control code, not the kind of each element, decides how the flat list
			// is regrouped; any other code returns null.
			switch (outline.OutlineControlCode)
			{
				case Fcmxcore.Outline.LineType.Line:
					return ParseLinePoints(combinedList, startPoint);
				case Fcmxcore.Outline.LineType.Bezier:
					return ParseBezierPoints(combinedList, startPoint);
				default:
					break;
			}
			return null;
		}

		public static FcmxOutline FromFcm(FcmOutline data, DoublePoint startPoint)
		{
			var pointList = data.Points
				.Select(coord => new DoublePoint((double)coord.X, (double)coord.Y))
				.ToList();
			// IsLine is checked before IsBezier; when neither holds, the result is null.
			if (data.IsLine)
			{
				return ParseLinePoints(pointList, startPoint);
			}
			else if (data.IsBezier)
			{
				return ParseBezierPoints(pointList, startPoint);
			}
			return null;
		}

		internal FcmxOutline Convert(AffineTransform affineTransform)
		{
			return new FcmxOutline(this.SegmentList.Convert(affineTransform));
		}

		public Outline ToFcm()
		{
			Outline lineSeg = new Outline()
			{
				OutlineControlCode = this.OutlineControlCode == 0 ?
				Outline.LineType.Line : Outline.LineType.Bezier
			};
			lineSeg.LineOrBeziers.AddRange(this.SegmentList.ToFcm());
			return lineSeg;
		}

		private static FcmxOutline ParseLinePoints(List<DoublePoint> pointList, DoublePoint startPoint)
		{
			var list = new FcmxSegmentList(FcmxSegmentList.SegmentType.Line);
			foreach (var point in pointList)
			{
				// Example: start (0,0) with points (10,0) and (10,5) gives the lines (0,0)-(10,0)
				// and (10,0)-(10,5).
				list.Add(new Line(startPoint, point));
				startPoint = point;
			}
			return new FcmxOutline(list);
		}

		private static FcmxOutline ParseBezierPoints(List<DoublePoint> pointList, DoublePoint startPoint)
		{
			var list = new FcmxSegmentList(FcmxSegmentList.SegmentType.Bezier);
			// Points are read in triples (control 1, control 2, end), so the list length is
			// expected to be a multiple of three. For start S and six points, the second curve
			// starts at the third point.
			for (int i = 0; i < pointList.Count; i += 3)
			{
				list.Add(new Bezier(startPoint, pointList[i], pointList[i + 1], pointList[i + 2]));
				// The next curve starts from this curve's end point.
				startPoint = pointList[i + 2];
			}
			return new FcmxOutline(list);
		}
	}
}
