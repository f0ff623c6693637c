/*
 * Wraps a parsed line segment. X and Y hold its start point, and Data holds each outline converted
 * to FcmOutline, in the same order, in a read-only list.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace ScanCanvas.Fcm
{
    public class FcmLineSegmentSection
    {
        public int X { get; }
        public int Y { get; }
        public ReadOnlyCollection<FcmOutline> Data { get; }

        public FcmLineSegmentSection(Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection seg)
        {
            this.X = seg.StartPointCoordinatesX;
            this.Y = seg.StartPointCoordinatesY;
            this.Data = new ReadOnlyCollection<FcmOutline>(seg.OutlineLists.Select(outline => new FcmOutline(outline)).ToList());
        }
    }
}
