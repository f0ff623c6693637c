/*
 * Applies a dash pattern to editor paths. The figures are converted into the FPath/FSegment/FLine
 * model, DashedLineMaker splits that model, and the result is converted back. Each figure becomes
 * one FSegment whose first FLine holds only the figure's start point. Each later FLine holds an
 * end point, two control points and a line type. The reverse conversion depends on the same layout
 * and treats element 0 as the start point.
 */
using System.Linq;

using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Fcmx
{
    public static class FcmxDashedLineMaker
    {
        public static PathSegmentCollections DividePathByDashPattern(DashPattern dashPattern, PathSegmentCollections pathSegmentCollections)
        {
            var path = ToFPath(pathSegmentCollections);
            var dashedLineMaker = new DashedLineMaker();
            // The path is passed by ref, so the maker may replace it. The result is built from
            // whatever instance it leaves in the variable.
            dashedLineMaker.DividePathByDashPattern(dashPattern, ref path);
            return ToPathSegmentCollections(path);
        }

        private static FPath ToFPath(PathSegmentCollections pathSegmentCollections)
        {
            var path = new FPath();
            foreach (var segment in pathSegmentCollections.Figures)
            {
                path.m_SegmentArrayList.Add(ToFSegment(segment));
            }
            return path;
        }

        private static FSegment ToFSegment(PathSegmentCollection pathSegment)
        {
            var segment = new FSegment();
            // FLine stores only end points, so a leading straight FLine with zero control points
            // records where the figure starts.
            var bezier = new FLine()
            {
                m_PrevCtrlFPoint = new DoublePoint(0, 0),
                m_EndCtrlFPoint = new DoublePoint(0, 0),
                m_EndFPoint = pathSegment.Items[0].StartPoint,
                m_nLineType = 0,
            };
            segment.m_FLineArrayList.Add(bezier);
            segment.m_FLineArrayList.AddRange(pathSegment.Items.Select(ToFLine));

            return segment;
        }

        private static PathSegmentCollections ToPathSegmentCollections(FPath path)
        {
            var pathSegmentCollections = new PathSegmentCollections();
            pathSegmentCollections.Figures.AddRange(path.m_SegmentArrayList.Select(ToPathSegmentCollection));

            return pathSegmentCollections;
        }

        private static PathSegmentCollection ToPathSegmentCollection(FSegment lines)
        {
            var pathSegmentCollection = new PathSegmentCollection();
            // Element 0 gives only the start. Each later line starts where the previous one ended.
            // For example, lines ending at (5,0) and then (5,5) become the segments start→(5,0)
            // and (5,0)→(5,5).
            var startPoint = lines.m_FLineArrayList[0].m_EndFPoint;
            for (int i = 1; i < lines.m_FLineArrayList.Count; i++)
            {
                var line = lines.m_FLineArrayList[i];
                var freeFormSegment = ToFreeFormSegment(line, startPoint);

                pathSegmentCollection.Add(freeFormSegment);
                startPoint = line.m_EndFPoint;
            }

            return pathSegmentCollection;
        }

        private static IFreeFormSegment ToFreeFormSegment(FLine fLine, DoublePoint startPoint)
        {
            // Type 0 becomes a Line and its control points are dropped; any other type value
            // becomes a Bezier.
            if (fLine.m_nLineType == 0)
            {
                return new Line
                {
                    StartPoint = startPoint,
                    EndPoint = fLine.m_EndFPoint,
                };
            }

            return new Bezier
            {
                StartPoint = startPoint,
                ControlPoint1 = fLine.m_PrevCtrlFPoint,
                ControlPoint2 = fLine.m_EndCtrlFPoint,
                EndPoint = fLine.m_EndFPoint,
            };
        }

        private static FLine ToFLine(IFreeFormSegment freeFormSegment)
        {
            // A Line's start and end fill the control-point fields. ToFreeFormSegment ignores them
            // for type 0.
            var line = freeFormSegment as Line;
            if (line != null)
            {
                return new FLine()
                {
                    m_nLineType = 0,
                    m_PrevCtrlFPoint = line.StartPoint,
                    m_EndCtrlFPoint = line.EndPoint,
                    m_EndFPoint = line.EndPoint,
                };
            }

            var bezier = freeFormSegment as Bezier;
            if (bezier != null)
            {
                return new FLine()
                {
                    m_nLineType = 1,
                    m_PrevCtrlFPoint = bezier.ControlPoint1,
                    m_EndCtrlFPoint = bezier.ControlPoint2,
                    m_EndFPoint = bezier.EndPoint,
                };
            }

            // A segment that is neither a Line nor a Bezier becomes a default-constructed FLine.
            return new FLine();
        }
    }
}
