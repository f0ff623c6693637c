/*
 * Flattens a parsed outline into a read-only point list and keeps its line and Bézier flags. Each
 * line entry adds its end point, and each Bézier entry adds control point 1, control point 2 and
 * the end point. So one line followed by one curve gives four points. The segment's start point is
 * not part of this list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ScanCanvas.Fcm
{
    public class FcmOutline
    {
        public ReadOnlyCollection<FcmPoint> Points { get; }
        public bool IsLine { get; }
        public bool IsBezier { get; }

        public FcmOutline(Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline outline)
        {
            this.IsLine = outline.IsLine;
            this.IsBezier = outline.IsBezier;

            var points = new List<FcmPoint>();
            foreach (var m in outline.LineOrBeziers)
            {
                if (m.Line != null)
                {
                    points.Add(new FcmPoint(m.Line.EndX, m.Line.EndY));
                }
                // Line and Bezier are checked separately, so an entry holding both adds four
                // points.
                if (m.Bezier != null)
                {
                    points.Add(new FcmPoint(m.Bezier.Control1X, m.Bezier.Control1Y));
                    points.Add(new FcmPoint(m.Bezier.Control2X, m.Bezier.Control2Y));
                    points.Add(new FcmPoint(m.Bezier.EndX, m.Bezier.EndY));
                }
            }
            this.Points = new ReadOnlyCollection<FcmPoint>(points);
        }
    }
}
