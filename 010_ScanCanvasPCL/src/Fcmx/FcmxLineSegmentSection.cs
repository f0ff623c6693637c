/*
 * Wraps one path's outline list and its cut-start settings, and converts between the FCMX XML
 * form, the FCM protobuf form and FcmxOutlineList. FromXml and FromFcm rebuild the outlines by
 * starting each one at the end point of the outline before it. ToXml and ToFcm write the list back
 * out, and the constructor derives the cut-start values.
 */
using ProtoBuf;
using ScanCanvas.Fcm;
using ScanCanvas.Structures;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Fcmx
{
    public class FcmxLineSegmentSection
    {
        /// <summary>
        /// Read live from the list each time rather than stored.
        /// </summary>
        public int NumberOfSegments
        {
            get { return OutlineList.List.Count; }
        }

        public int CutStartPointLineNumber { get; private set; }

        public double CutStartPointInteriorPointParameter { get; private set; }

        public double StartPointCoordinatesX { get; private set; }

        public double StartPointCoordinatesY { get; private set; }

        public FcmxOutlineList OutlineList { get; private set; }

        public FcmxLineSegmentSection(FcmxOutlineList outlineList)
        {
            OutlineList = outlineList;

            CutStartPointLineNumber = 0;
            CutStartPointInteriorPointParameter = outlineList.Closed ? 0.5 : 0.0;
            StartPointCoordinatesX = OutlineList.Start.X;
            StartPointCoordinatesY = OutlineList.Start.Y;
        }

        public static Fcmxcore.LineSegmentSection ToXml(FcmxOutlineList outlineList)
        {
            var xml = new Fcmxcore.LineSegmentSection()
            {
                Closed = outlineList.Closed,
                StartPointCoordinatesX = outlineList.Start.X,
                StartPointCoordinatesY = outlineList.Start.Y
            };
            xml.Outlines.AddRange(outlineList.List.Select(outline =>
            {
                return FcmxOutline.ToXml(outline.SegmentList);
            }));
            return xml;
        }

        public virtual IExtensible ToFcm()
        {
            var fcm = new Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection()
            {
                Closed = OutlineList.Closed,
                StartPointCoordinatesX = StartPointCoordinatesX.ToInt(),
                StartPointCoordinatesY = StartPointCoordinatesY.ToInt()
            };
            fcm.OutlineLists.AddRange(OutlineList.ToFcm());
            return fcm;
        }

        public static FcmxLineSegmentSection FromXml(Fcmxcore.LineSegmentSection lineSegment, bool closed)
        {
            var start = new DoublePoint(lineSegment.StartPointCoordinatesX, lineSegment.StartPointCoordinatesY);
            // start moves forward in the loop, so first keeps the section's own start point for
            // the list.
            var first = start;
            var list = new List<FcmxOutline>();
            foreach (var outline in lineSegment.Outlines)
            {
                var o = FcmxOutline.FromXml(outline, start);
                if (o != null)
                {
                    list.Add(o);
                }
                // Chains outlines: the next outline starts where this one ended.
                start = o.End;
            }
            return new FcmxLineSegmentSection(new FcmxOutlineList(list, first, closed));
        }

        public static FcmxLineSegmentSection FromFcm
            (FcmPathSection path, AffineTransform affineTransform)
        {
            if (path.LineSegment != null)
            {
                var start = new DoublePoint(path.LineSegment.X, path.LineSegment.Y);
                var list = new List<FcmxOutline>();
                foreach (var outline in path.LineSegment.Data)
                {
                    var o = FcmxOutline.FromFcm(outline, start);
                    if (o != null)
                    {
                        // Only the stored copy is transformed, and start chaining uses the
                        // untransformed end.
                        list.Add(o.Convert(affineTransform));
                        start = o.End;
                    }
                }
                // The list is anchored at the last kept outline's untransformed end, or at the
                // path start if none was kept, and closed is the negation of OpenOrClosePath.
                return new FcmxLineSegmentSection(new FcmxOutlineList(list, start, !path.PathHeader.OpenOrClosePath));
            }
            // A path without a line segment yields null.
            return null;
        }
    }
}
