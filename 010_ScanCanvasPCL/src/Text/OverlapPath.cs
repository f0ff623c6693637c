/*
 * Removes overlapping regions across a list of path collections using the UnionDivide shape
 * engine. Each collection becomes one piece, and each of its figures becomes a closed segment of
 * lines and cubic curves. The engine returns SVG path data strings, which are parsed back into
 * collections. The work goes through a replaceable singleton whose virtual Exclude can be
 * overridden.
 */
using System.Linq;
using System.Collections.Generic;
using ScanCanvas.Figure;
using Structures = ScanCanvas.Structures;
using UnionDivide = ScanCanvas.Figure.UnionDivide;

namespace ScanCanvas.Text
{
    public static class OverlapPath
    {
        public static IList<PathSegmentCollections> Exclude(IList<PathSegmentCollections> paths)
        {
            return OverlapPathImplementer.Instance.Exclude(paths);
        }
        private static UnionDivide.FPiece CreateFPath(PathSegmentCollections coll)
        {
            var ret = new UnionDivide.FPiece();
            var segment = CreateNewSegment();
            foreach (var f in coll.Figures)
            {
                // Each figure starts with a line to the first item's start point, followed by one
                // line per item.
                segment.m_FLineArrayList.Add(new UnionDivide.FLine(
                    ToFPoint(f.Items[0].StartPoint)));
                segment.m_FLineArrayList.AddRange(
                    from line in f.Items
                    select CreateLine(line));
                // Each figure that adds a segment gets its own FPath, and a fresh segment is
                // started for the next figure.
                AddSegment(ret, ref segment);
            }
            return ret;
        }
        public class OverlapPathImplementer
        {
            static OverlapPathImplementer instance = null;
            public static OverlapPathImplementer Instance
            {
                get
                {
                    // The instance is created lazily on first read. The setter allows a subclass
                    // to be substituted, or a reset to null so that a new default is built.
                    var ret = instance ?? new OverlapPathImplementer();
                    instance = ret;
                    return ret;
                }
                set
                {
                    instance = value;
                }
            }

            public virtual IList<PathSegmentCollections> Exclude(IList<PathSegmentCollections> paths)
            {
                var engine = new UnionDivide.ShapeEngineC();
                engine.m_FPieceArrayList.AddRange(paths.Select(CreateFPath).ToList());
                var result = new UnionDivide.SVGCommandHeader();
                var strList = new System.Collections.Generic.List<UnionDivide.SVGPathAttr>();
                engine.RemoveOverlapRegions(ref result, ref strList);
                // If the engine fails, the input list is returned unchanged. On success, the
                // number of results follows the engine's output rather than the input.
                if (!result.bSuccess)
                {
                    return paths;
                }
                return strList.Select(elem=> ScanCanvas.Figure.Svg.SvgPathSegmentParser.Parse(elem.d, null)).ToList();
            }
        }

        private static UnionDivide.FPoint ToFPoint(this Structures.DoublePoint p) => new UnionDivide.FPoint(p.X, p.Y);
        private static UnionDivide.FLine CreateLine(IFreeFormSegment seg)
        {
            if (seg is Bezier bezier)
            {
                return new UnionDivide.FLine(
                    ToFPoint(bezier.ControlPoint1), 
                    ToFPoint(bezier.ControlPoint2), 
                    ToFPoint(bezier.EndPoint)
                );
            }
            else
            {
                // Only Bezier segments keep their control points; every other segment type becomes
                // a straight line to its end point.
                return new UnionDivide.FLine(ToFPoint(seg.EndPoint));
            }
        }
        private static UnionDivide.FSegment CreateNewSegment()
        {
            return new UnionDivide.FSegment()
            {
                m_bOpen = false
            };
        }
        private static void AddSegment(UnionDivide.FPiece piece, ref UnionDivide.FSegment segment)
        {
            if (segment.m_FLineArrayList.Count > 1)
            {
                var p = new UnionDivide.FPath();
                segment.m_bOpen = false;
                p.m_SegmentArrayList.Add(segment);
                piece.m_FPathArrayList.Add(p);
                segment = CreateNewSegment();
            }
        }
    }
}
