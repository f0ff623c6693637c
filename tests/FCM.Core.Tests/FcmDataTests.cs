/*
 * Builds a save-side FCM graph (file and cut-data headers, one piece holding a Bézier cut path and
 * a rhinestone draw path), writes it as a 33-byte leading header followed by a protobuf-net
 * message, and reads it back through FcmData.FromFCM. The assertions check how LoadFcmData renames
 * the save-side values and turns enums into flags. A second test round-trips an FCMX XML string
 * through FCMXDLL and expects the identical text.
 */
using System.IO;
using FCM.Core;
using Fcmcore;
using ProtoBuf;
using Xunit;
using SavePath = Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection;

namespace FCM.Core.Tests
{
    public class FcmDataTests
    {
        [Fact]
        public void FcmWrittenWithSaveFcmDataReadsBackWithLoadFcmData()
        {
            // A Bézier outline is expected to read back with IsBezier true and IsLine false.
            var outline = new SavePath.LineSegmentSection.Outline { OutlineControlCode = SavePath.LineSegmentSection.Outline.LineType.Bezier };
            outline.LineOrBeziers.Add(new SegmentLineOrBezier { Bezier = new SegmentBezier { Control1X = 1, Control1Y = 2, Control2X = 3, Control2Y = 4, EndX = 5, EndY = 6 } });
            var lineSegment = new SavePath.LineSegmentSection { StartPointCoordinatesX = 100, StartPointCoordinatesY = 200 };
            lineSegment.OutlineLists.Add(outline);
            // Cut, IsOpen and NeedAdjustPosition come back as PathToCut, OpenOrClosePath and
            // CorrectionByScannerCorrectionValue; PathToDraw must then be false.
            var cutPath = new SavePath { cut_draw_type = SavePath.CutDrawType.Cut, IsOpen = true, NeedAdjustPosition = true, LineSegment = lineSegment };
            var stones = new SavePath.RhineStoneSegmentSection { Radius = 3 };
            stones.Points.Add(new SavePath.RhineStoneSegmentSection.Point { X = 7, Y = 8 });
            // This path sets only a rhinestone segment, so the loaded path is expected to have
            // Rhinestone true and LineSegment null, while the cut path has the reverse.
            var stonePath = new SavePath { cut_draw_type = SavePath.CutDrawType.Draw, RhinestoneSegment = stones };
            // Width and A22 come back under the load side's names, as
            // PieceWidthBeforeAffineTransformation 3000 and AffineTransformationMatrixA22 1f.
            var piece = new SaveFcmData.PieceTableHeaderSection.PieceHeaderSection { Width = 3000, Height = 2000, A11 = 1, A22 = 1 };
            piece.PathHeaderSections.Add(cutPath);
            piece.PathHeaderSections.Add(stonePath);
            var save = new SaveFcmData
            {
                FileHeader = new SaveFcmData.FileHeaderSection { FormatIdentifier = "FCM", StorageMachineModelId = "CM300", ThumbnailBytes = new byte[] { 1, 2, 3 } },
                CutDataHeader = new SaveFcmData.CutDataHeaderSection { CuttingMatId = 2, CutAreaWidth = 29600, AlignMark4Y = -9 },
                PieceTableHeader = new SaveFcmData.PieceTableHeaderSection { TotalNumberOfPieceTypes = 1 },
            };
            save.PieceTableHeader.PieceHeaderSections.Add(piece);

            byte[] data;
            using (var stream = new MemoryStream())
            {
                // The 4 marker bytes plus 29 zero bytes make 33 bytes ahead of the message, which
                // FromFCM has to step past before decoding.
                stream.Write(new byte[] { (byte)'#', (byte)'F', (byte)'C', (byte)'M' }, 0, 4);
                stream.Write(new byte[29], 0, 29); // the rest of an empty header: no comments, no thumbnail
                // The message is written without a length prefix, so it runs from byte 33 to the
                // end of the array.
                Serializer.Serialize(stream, save);
                data = stream.ToArray();
            }
            LoadFcmData load = FcmData.FromFCM(data);

            Assert.Equal("FCM", load.FileHeader.FormatIdentifier);
            Assert.Equal("CM300", load.FileHeader.StorageMachineModelId);
            // The thumbnail here travels inside the protobuf file header, not in the empty leading
            // header.
            Assert.Equal(new byte[] { 1, 2, 3 }, load.FileHeader.ThumbnailBytes);
            // The mat id and cut width load as unsigned values, while AlignMark4Y stays signed, so
            // -9 must survive the round trip.
            Assert.Equal(2u, load.CutDataHeader.CuttingMatId);
            Assert.Equal(29600u, load.CutDataHeader.CutAreaWidth);
            Assert.Equal(-9, load.CutDataHeader.AlignMark4Y);
            var loadPiece = Assert.Single(load.PieceTableHeader.PieceHeaderSections);
            Assert.Equal(3000, loadPiece.PieceWidthBeforeAffineTransformation);
            Assert.Equal(1f, loadPiece.AffineTransformationMatrixA22);

            // Paths keep their order: index 0 is the cut path and index 1 the rhinestone path.
            var loadCut = loadPiece.PathHeaderSections[0];
            Assert.True(loadCut.PathToCut);
            Assert.False(loadCut.PathToDraw);
            Assert.True(loadCut.OpenOrClosePath);
            Assert.True(loadCut.CorrectionByScannerCorrectionValue);
            Assert.False(loadCut.Rhinestone);
            Assert.Null(loadCut.RhinestoneSegment);
            Assert.Equal(200, loadCut.LineSegment.StartPointCoordinatesY);
            var loadOutline = Assert.Single(loadCut.LineSegment.OutlineLists);
            Assert.True(loadOutline.IsBezier);
            Assert.False(loadOutline.IsLine);
            Assert.Equal(6, Assert.Single(loadOutline.LineOrBeziers).Bezier.EndY);

            var loadStones = loadPiece.PathHeaderSections[1];
            Assert.True(loadStones.PathToDraw);
            Assert.True(loadStones.Rhinestone);
            Assert.Null(loadStones.LineSegment);
            Assert.Equal(3u, loadStones.RhinestoneSegment.Radius);
            Assert.Equal(8, Assert.Single(loadStones.RhinestoneSegment.Points).Y);
        }

        [Fact]
        public void FcmxXmlFromXmlThenToXmlReturnsTheXml()
        {
            // The string has no whitespace or line breaks, so equality holds only if ToXml writes
            // the declaration and elements in exactly this form.
            const string xml = "<?xml version=\"1.0\"?><Fcmx><FileHeaderSection DesignName=\"star\"/></Fcmx>";

            Assert.Equal(xml, FCMX.Core.FCMXDLL.ToXml(FCMX.Core.FCMXDLL.FromXml(xml)));
        }
    }
}
