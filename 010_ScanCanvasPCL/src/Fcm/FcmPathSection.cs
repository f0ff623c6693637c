/*
 * Wraps one parsed path: its header flags in every case, plus either its line segment or its
 * rhinestone segment.
 */
using ScanCanvas.Rhinestone;

namespace ScanCanvas.Fcm
{
    public class FcmPathSection
    {
        public FcmPathHeaderSection PathHeader { get; }
        public FcmLineSegmentSection LineSegment { get; }
        public FcmRhinestoneSegmentSection RhinestoneSegmentSection { get; }

        public FcmPathSection(Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection sec)
        {
            this.PathHeader = new FcmPathHeaderSection(sec);
            // A line segment takes precedence. The rhinestone segment is wrapped only when there
            // is no line segment, and with neither segment both properties stay null.
            if (sec.LineSegment != null)
            {
                this.LineSegment = new FcmLineSegmentSection(sec.LineSegment);
            }
            else if (sec.RhinestoneSegment != null)
            {
                this.RhinestoneSegmentSection = new FcmRhinestoneSegmentSection(sec.RhinestoneSegment);
            }
        }
    }
}
