/*
 * Identifies one point of a path segment by pairing the segment with a PointKind that says which
 * of its points is meant, together with the path that holds the segment. GetPoint, GetCoordinate,
 * MoveTo and IsStartPoint all switch on that kind and read or write the Line or Bezier object the
 * segment refers to. Moving a point therefore changes the shared segment, even though the relation
 * itself is a struct copied by value. FreeFormPointRelationList collects such relations and
 * answers membership queries by segment and kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// パス上の点に関する参照情報。
    /// </summary>
    public struct FreeFormPointRelation
    {
        /// <summary>
        /// 座標情報を含んでいるセグメント情報。
        /// </summary>
        public IFreeFormSegment Segment { get; }

        /// <summary>
        /// 座標情報がセグメント上のどの点を指すのか情報。
        /// </summary>
        public PointKind Kind { get; }

        /// <summary>
        /// セグメントを含べているパスを指す参照情報。
        /// </summary>
        public PathSegmentCollection Figure { get; }

        /// <summary>
        /// パスを指定しているインスタンスを作成する。
        /// </summary>
        /// <param name="figure">パス</param>
        /// <param name="segment">セグメント</param>
        /// <param name="kind">セグメント上の座標の種類</param>
        public FreeFormPointRelation(PathSegmentCollection figure, IFreeFormSegment segment, PointKind kind)
        {
            this.Figure = figure;
            this.Segment = segment;
            this.Kind = kind;
        }

        /// <summary>
        /// 座標を center の周りに angle 度回した点
        /// </summary>
        public DoublePoint GetRotatedPoint(DoublePoint center, double angle)
        {
            // The point is read through GetPoint, so an unrecognised Kind throws here as well.
            return GetPoint().RotateAround(angle, center);
        }

        /// <summary>
        /// 座標情報を返す。
        /// </summary>
        /// <returns>座標</returns>
        public DoublePoint GetPoint()
        {
            // Line kinds read the segment as Line and Bezier kinds read it as Bezier. The other
            // cast gives null, so Kind has to match the segment's actual type.
            var line = this.Segment as Line;
            var bezier = this.Segment as Bezier;

            switch (this.Kind)
            {
                case PointKind.LineStart:
                {
                    return line.StartPoint;
                }

                case PointKind.LineEnd:
                {
                    return line.EndPoint;
                }

                case PointKind.BezierStart:
                {
                    return bezier.StartPoint;
                }

                case PointKind.BezierControl1:
                {
                    return bezier.ControlPoint1;
                }

                case PointKind.BezierControl2:
                {
                    return bezier.ControlPoint2;
                }

                case PointKind.BezierEnd:
                {
                    return bezier.EndPoint;
                }

                // An unrecognised Kind throws here, whereas GetCoordinate returns the origin in
                // the same case.
                default:
                {
                    throw new InvalidOperationException("PointKind not found");
                }
            }
        }

        /// <summary>
        /// 座標情報を返す。
        /// </summary>
        /// <returns>座標</returns>
        public DoublePoint GetCoordinate()
        {
            var line = this.Segment as Line;
            var bezier = this.Segment as Bezier;

            switch (this.Kind)
            {
                case PointKind.LineStart:
                {
                    return line.StartPoint;
                }

                case PointKind.LineEnd:
                {
                    return line.EndPoint;
                }

                case PointKind.BezierStart:
                {
                    return bezier.StartPoint;
                }

                case PointKind.BezierControl1:
                {
                    return bezier.ControlPoint1;
                }

                case PointKind.BezierControl2:
                {
                    return bezier.ControlPoint2;
                }

                case PointKind.BezierEnd:
                {
                    return bezier.EndPoint;
                }

                // Returns (0, 0) for an unrecognised Kind instead of throwing, so that case cannot
                // be told apart from a real point at the origin.
                default:
                {
                    return new DoublePoint(0, 0);
                }
            }
        }

        /// <summary>
        /// この点がセグメントの始点を指しているなら真を返す。
        /// </summary>
        /// <returns>始点に関する参照ならば真</returns>
        public bool IsStartPoint()
        {
            // Alias members such as StartPoint and BezierStartPoint share these values, so they
            // count as start points too.
            switch (this.Kind)
            {
                case PointKind.LineStart:
                case PointKind.BezierStart:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes through the segment reference, so every holder of that segment sees the change.
        /// An unrecognised Kind changes nothing.
        /// </summary>
        public void MoveTo(DoublePoint point)
        {
            var line = this.Segment as Line;
            var bezier = this.Segment as Bezier;

            switch (this.Kind)
            {
                case PointKind.LineStart:
                {
                    line.StartPoint = point;
                    break;
                }

                case PointKind.LineEnd:
                {
                    line.EndPoint = point;
                    break;
                }

                case PointKind.BezierStart:
                {
                    bezier.StartPoint = point;
                    break;
                }

                case PointKind.BezierControl1:
                {
                    bezier.ControlPoint1 = point;
                    break;
                }

                case PointKind.BezierControl2:
                {
                    bezier.ControlPoint2 = point;
                    break;
                }

                case PointKind.BezierEnd:
                {
                    bezier.EndPoint = point;
                    break;
                }
            }
        }

        /// <summary>
        /// セグメント上の点がどの種類の点であるかを表す。
        /// </summary>
        public enum PointKind
        {
            /// <summary>線分の始点</summary>
            LineStart,

            /// <summary>線分の終点</summary>
            LineEnd,

            /// <summary>ベジエ曲線の始点</summary>
            BezierStart,

            /// <summary>ベジエ曲線の制御点１</summary>
            BezierControl1,

            /// <summary>ベジエ曲線の制御点２</summary>
            BezierControl2,

            /// <summary>ベジエ曲線の終点</summary>
            BezierEnd,

            /// <summary>
            /// These names reuse the values of the six members above, so the switches in this
            /// struct handle every alias through the primary names. For example, Make behaves
            /// exactly as LineEnd and HybirdControl as BezierEnd.
            /// </summary>
            ControlPoint_1 = BezierControl1,
            ControlPoint_2 = BezierControl2,
            CurveEnd = BezierEnd,
            StartPoint = LineStart, EndPoint = LineEnd, BezierStartPoint = BezierStart, Ctrl1Point = BezierControl1, Ctrl2Point = BezierControl2, BezierEndPoint = BezierEnd,
            Make = LineEnd, StartControl = BezierControl1, EndControl = BezierControl2, HybirdControl = BezierEnd,
        }
    }

    /// <summary>
    /// FreeFormPointRelationの列挙。
    /// </summary>
    public class FreeFormPointRelationList
    {
        /// <summary>
        /// リストを取得する。
        /// </summary>
        public IList<FreeFormPointRelation> Points { get; } = new List<FreeFormPointRelation>();

        /// <summary>
        /// 点の参照を追加する。
        /// </summary>
        public void Add(FreeFormPointRelation point)
        {
            this.Points.Add(point);
        }

        /// <summary>
        /// 点の参照を追加する。ただし、すでに参照が存在している場合は追加しない。
        /// </summary>
        /// <param name="rel">対象</param>
        public void AddIfNotExist(FreeFormPointRelation rel)
        {
            // List.Contains uses the struct's default equality over Segment, Kind and Figure. A
            // relation that differs from a stored one only in Figure is therefore added as new.
            if (!this.Points.Contains(rel))
            {
                this.Add(rel);
            }
        }

        /// <summary>
        /// ポイント列挙を取得する。
        /// </summary>
        /// <returns>列挙</returns>
        public IEnumerator<FreeFormPointRelation> GetEnumerator()
        {
            // A public GetEnumerator lets foreach iterate this list directly, even though the
            // class declares no enumerable interface.
            return this.Points.GetEnumerator();
        }

        /// <summary>
        /// 指定されたセグメントとポイント種別を含んでいるかどうかを検査する。
        /// </summary>
        /// <param name="segment">検査するセグメント</param>
        /// <param name="pointKind">検査する種別</param>
        /// <returns>含んでいるなら真</returns>
        public bool Contains(IFreeFormSegment segment, FreeFormPointRelation.PointKind pointKind)
        {
            foreach (var point in this.Points)
            {
                // Segments are compared by reference, so a different segment object with the same
                // coordinates does not match.
                if (point.Segment != segment)
                {
                    continue;
                }

                if (point.Kind == pointKind)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定されたセグメントがFreeFormPointRelationコレクション内に格納されているかどうかを検査する。
        /// </summary>
        /// <param name="segment">検査するセグメント</param>
        /// <returns>含んでいるなら真</returns>
        public bool Contains(IFreeFormSegment segment)
        {
            foreach (var point in this.Points)
            {
                // Start-point references are skipped, so a segment counts as contained only
                // through its end or control points. A list holding just (s, LineStart) returns
                // false for s, while (s, BezierControl1) returns true.
                if (point.Kind == FreeFormPointRelation.PointKind.LineStart ||
                    point.Kind == FreeFormPointRelation.PointKind.BezierStart)
                {
                    continue;
                }

                if (point.Segment == segment)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
