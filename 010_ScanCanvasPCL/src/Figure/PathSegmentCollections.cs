/*
 * A whole figure made of several paths, treated as one run for length-based queries, with
 * positions measured across the paths in order. TransformBy and Rotate rewrite the existing
 * segments in place and return or change this same object, so callers who need the original must
 * Clone first. Bounds and nearest-point search skip empty paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// 図形全体のパス(複数のパスの集まり)
    /// </summary>
    public class PathSegmentCollections
    {
        public List<PathSegmentCollection> Figures { get; }
        public int Count => Figures.Count;

        public PathSegmentCollections()
        {
            Figures = new List<PathSegmentCollection>();
        }

        public PathSegmentCollections(IEnumerable<PathSegmentCollection> figures)
        {
            // The list is new, but the paths in it are the caller's, not copies.
            Figures = figures.ToList();
        }

        public void Assign(IEnumerable<PathSegmentCollection> figures)
        {
            // Copying first means passing this object's own Figures still works; clearing the live
            // list first would empty the source.
            var list = figures.ToList();
            Figures.Clear();
            Figures.AddRange(list);
        }

        public PathSegmentCollections Clone() => new PathSegmentCollections(Figures.Select(f => f.Clone()));

        /// <summary>
        /// 全てのセグメントを m で変換する(セグメントはそのまま書き換える)
        /// </summary>
        public PathSegmentCollections TransformBy(Matrix<double> m)
        {
            foreach (var seg in Figures.SelectMany(f => f.Items))
            {
                // Each segment gets the transformed copy's values through Assign, so references
                // held elsewhere see the change.
                seg.Assign(seg.TransformBy(m));
            }
            return this;
        }

        public void Rotate(double angle, DoublePoint centerPoint)
        {
            // angle is in degrees.
            TransformBy(Geometry.Matrix.Rotate(Angle.FromDegrees(angle), centerPoint.X, centerPoint.Y));
        }

        public Rect GetBounds()
        {
            var figures = Figures.Where(f => f.Count > 0).ToList();
            return figures.Count == 0 ? new Rect() : figures.Select(f => f.GetBounds()).Aggregate(Rect.Union);
        }

        public Rect Bounds => GetBounds();

        public double Length => Figures.Sum(f => f.Length);

        /// <summary>
        /// 全体の始点から position の長さにあるパスの番号
        /// </summary>
        public int GetFitPath(double position)
        {
            // E.g. path lengths 10 and 5 with position 12: 12 > 10, so 2 remains and index 1 is
            // returned; a position past the total gives the last index, and an empty list gives
            // -1.
            for (var i = 0; i < Figures.Count; i++)
            {
                var length = Figures[i].Length;
                if (position <= length)
                {
                    return i;
                }
                position -= length;
            }
            return Figures.Count - 1;
        }

        public double GetLengthUntilPath(int path) => Figures.Take(path).Sum(f => f.Length);

        /// <summary>
        /// position のあるパス上で、そこから offset 進んだ点と向き。閉じたパスは一周して戻る
        /// </summary>
        public Tuple<DoublePoint, Angle> GetPointAndAngle(double position, double offset)
        {
            var path = GetFitPath(position);
            var figure = Figures[path];
            var length = figure.Length;
            // Turns the overall position into a distance within the chosen path, then adds offset.
            var local = position - GetLengthUntilPath(path) + offset;
            if (figure.Closed && length > 0)
            {
                // A closed path wraps both ways; e.g. length 10: local -3 gives 7 and local 23
                // gives 3.
                local = ((local % length) + length) % length;
            }
            return figure.GetPointAndAngle(local);
        }

        /// <summary>
        /// pos に一番近い点の、全体の始点からの長さ
        /// </summary>
        public double GetPosition(DoublePoint pos)
        {
            var before = 0d;
            Tuple<double, double> best = null;
            foreach (var f in Figures.Where(f => f.Count > 0))
            {
                var p = f.GetPosition(pos);
                if (best == null || p.Item2 < best.Item2)
                {
                    best = Tuple.Create(before + p.Item1, p.Item2);
                }
                before += f.Length;
            }
            // The distance is counted from the start of the first path; with no non-empty paths
            // the result is 0.
            return best?.Item1 ?? 0;
        }
    }
}
