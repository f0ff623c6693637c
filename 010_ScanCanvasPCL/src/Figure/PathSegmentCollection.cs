/*
 * One path: an ordered list of segments plus a closed flag. Editing methods (close, open at a
 * segment, remove points, change type, split) change Items in place. They find segments with
 * IndexOf, so a segment not in the list is ignored. Length-based queries walk the segments in
 * order and subtract each length until the target falls inside one. The nearest-point search
 * returns the distance along the path together with the gap. The factory methods build line-only
 * paths from rectangles and polygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Spatial.Euclidean;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// 1つのパス(つながったセグメントの列)
    /// </summary>
    public class PathSegmentCollection
    {
        public List<IFreeFormSegment> Items { get; }
        public bool Closed { get; set; }
        public int Count => Items.Count;

        public PathSegmentCollection()
            : this(new IFreeFormSegment[0], false)
        {
        }

        public PathSegmentCollection(IEnumerable<IFreeFormSegment> items, bool closed)
        {
            // The items are copied into a new list, so later edits here do not change the caller's
            // sequence.
            Items = items.ToList();
            Closed = closed;
        }

        public void Add(IFreeFormSegment segment)
        {
            Items.Add(segment);
        }

        public void Add(IEnumerable<IFreeFormSegment> segments, bool closed)
        {
            Items.AddRange(segments);
            // Closed is overwritten by the given value, not combined with the old one.
            Closed = closed;
        }

        /// <summary>
        /// パスを閉じる。終点が始点と違う時は直線でつなぐ
        /// </summary>
        public void Close()
        {
            // An empty path is only flagged as closed; otherwise any gap from the last end to the
            // first start is bridged with a line.
            if (Items.Count > 0 && Items.Last().EndPoint != Items[0].StartPoint)
            {
                Items.Add(new Line(Items.Last().EndPoint, Items[0].StartPoint));
            }
            Closed = true;
        }

        /// <summary>
        /// segment を取り除き、その次のセグメントから始まる開いたパスにする
        /// </summary>
        public void Open(IFreeFormSegment segment)
        {
            var index = Items.IndexOf(segment);
            if (index < 0)
            {
                return;
            }
            // A closed path rotates: [A,B,C,D] opened at B becomes [C,D,A]; an open path drops the
            // segments before it: [A,B,C,D] becomes [C,D].
            var items = Items.Skip(index + 1).Concat(Closed ? Items.Take(index) : new IFreeFormSegment[0]).ToList();
            Items.Clear();
            Items.AddRange(items);
            Closed = false;
        }

        public double Length => Items.Sum(s => s.Length);

        public Rect Bounds => GetBounds();

        /// <summary>
        /// パスの点(各セグメントの始点と、開いたパスの終点)
        /// </summary>
        public IEnumerable<DoublePoint> GetPoints() =>
            Items.Select(s => s.StartPoint).Concat(Closed || Items.Count == 0 ? new DoublePoint[0] : new[] { Items.Last().EndPoint });

        /// <summary>
        /// An empty path gives a default Rect; otherwise the union of the segment bounds.
        /// </summary>
        public Rect GetBounds() => Items.Count == 0 ? new Rect() : Items.Select(s => s.Bounds).Aggregate(Rect.Union);

        /// <summary>
        /// どれかのセグメントが other のセグメントと交わる
        /// </summary>
        public bool IntersectsWith(PathSegmentCollection other) => Items.Any(s => other.Items.Any(s.IntersectsWith));

        /// <summary>
        /// 始点から offset の長さの点とその向き
        /// </summary>
        public Tuple<DoublePoint, Angle> GetPointAndAngle(double offset)
        {
            foreach (var seg in Items)
            {
                var length = seg.Length;
                // E.g. segment lengths 3 and 5 with offset 4: the first is skipped, offset becomes
                // 1, and the point 1 along the second is returned; a negative offset clamps to the
                // first segment's start.
                if (offset <= length)
                {
                    return seg.GetPointAndAngle(Math.Max(0, offset));
                }
                offset -= length;
            }
            // An offset past the end gives the last segment's end point; an empty path gives
            // default point and angle.
            if (Items.Count == 0)
            {
                return Tuple.Create(default(DoublePoint), default(Angle));
            }
            var last = Items.Last();
            return last.GetPointAndAngle(last.Length);
        }

        /// <summary>
        /// point に一番近い点の (始点からの長さ, 距離)
        /// </summary>
        public Tuple<double, double> GetPosition(DoublePoint point)
        {
            var before = 0d;
            // Stays null for an empty path.
            Tuple<double, double> best = null;
            foreach (var seg in Items)
            {
                var p = seg.GetPosition(point);
                // Only a strictly smaller distance replaces the best, so ties keep the earlier
                // segment.
                if (best == null || p.Item2 < best.Item2)
                {
                    best = Tuple.Create(before + p.Item1, p.Item2);
                }
                before += seg.Length;
            }
            return best;
        }

        /// <summary>
        /// 削除する点のセグメントを取り除き、前後のセグメントをつなぐ
        /// </summary>
        public void RemovePoints(FreeFormPointRelationList points)
        {
            foreach (var rel in points)
            {
                var index = Items.IndexOf(rel.Segment);
                if (index < 0)
                {
                    continue;
                }
                // When the removed point is the segment's end, the next segment's start (wrapping
                // to the first one in a closed path) is moved to the removed segment's start, so
                // the path stays joined.
                if (!rel.IsStartPoint())
                {
                    // The last segment of an open path has no next segment, so nothing is moved.
                    var next = index + 1 < Items.Count ? index + 1 : (Closed ? 0 : -1);
                    if (next >= 0 && next != index)
                    {
                        Items[next].StartPoint = rel.Segment.StartPoint;
                    }
                }
                Items.RemoveAt(index);
            }
        }

        /// <summary>
        /// segment の種類を変えて置き換え、置き換えたセグメントを返す
        /// </summary>
        public IFreeFormSegment SetSegmentType(IFreeFormSegment segment, FreeFormSegmentType type)
        {
            var index = Items.IndexOf(segment);
            // Nothing changes when the segment is not found or already has the requested kind,
            // judged only as Line versus non-Line.
            if (index < 0 || (type == FreeFormSegmentType.Line) == (segment is Line))
            {
                return segment;
            }
            var changed = segment.ChangeSegmentType();
            Items[index] = changed;
            return changed;
        }

        /// <summary>
        /// point に一番近いセグメントを、その上の一番近い点で2つに分ける
        /// </summary>
        public void InsertPoint(DoublePoint point)
        {
            if (Items.Count == 0)
            {
                return;
            }
            // The nearest segment is chosen by gap; on a tie OrderBy keeps the earlier one.
            var seg = Items.OrderBy(s => s.GetPosition(point).Item2).First();
            var position = seg.GetPosition(point).Item1;
            var bezier = seg as Bezier;
            // A Bezier is split at the parameter for that length; any other segment becomes two
            // lines meeting at the nearest point.
            var divided = bezier != null ?
                bezier.SplitAt(bezier.ParameterAtLength(position)) :
                new IFreeFormSegment[] { new Line(seg.StartPoint, seg.GetPointAndAngle(position).Item1), new Line(seg.GetPointAndAngle(position).Item1, seg.EndPoint) };
            var index = Items.IndexOf(seg);
            Items.RemoveAt(index);
            Items.InsertRange(index, divided);
        }

        /// <summary>
        /// 指定のセグメントを中央で2つに分ける
        /// </summary>
        public void InsertSegment(HashSet<IFreeFormSegment> segments)
        {
            // Walking backwards keeps the indexes of segments not yet visited unchanged as halves
            // are inserted.
            for (var i = Items.Count - 1; i >= 0; i--)
            {
                if (segments.Contains(Items[i]))
                {
                    var divided = Items[i].Divide().ToList();
                    Items.RemoveAt(i);
                    Items.InsertRange(i, divided);
                }
            }
        }

        /// <summary>
        /// The segments are cloned too, so the copy can be edited without touching this path.
        /// </summary>
        public virtual PathSegmentCollection Clone() => new PathSegmentCollection(Items.Select(s => s.Clone()), Closed);

        /// <summary>
        /// 矩形のパス。clockwise は画面座標(下向きY)での時計回り
        /// </summary>
        public static PathSegmentCollection FromRect(Rect rect, bool clockwise = true)
        {
            // Both orders start at TopLeft; only the direction around the corners differs.
            var ps = clockwise ?
                new[] { rect.TopLeft, rect.TopRight, rect.BottomRight, rect.BottomLeft } :
                new[] { rect.TopLeft, rect.BottomLeft, rect.BottomRight, rect.TopRight };
            // Four lines, each running to the next corner, with the last wrapping back to the
            // first.
            return new PathSegmentCollection(ps.Select((p, i) => (IFreeFormSegment)new Line(p, ps[(i + 1) % 4])), true);
        }

        public static PathSegmentCollection FromPolygon2D(Polygon2D polygon, bool closed)
        {
            var ps = polygon.Vertices.Select(p => new DoublePoint(p.X, p.Y)).ToList();
            // An open polygon gives one segment fewer; the modulo closes the last vertex to the
            // first in a closed one.
            var count = closed ? ps.Count : ps.Count - 1;
            return new PathSegmentCollection(Enumerable.Range(0, count).Select(i => (IFreeFormSegment)new Line(ps[i], ps[(i + 1) % ps.Count])), closed);
        }
    }
}
