/*
 * Round-trips canvases through the FCMX text form and the binary FCM form. Each test builds shapes
 * on a CreateOnMat manager, saves with FcmxImplementer.SaveToText or FcmxFile.ToFcm, and loads
 * into a second fresh manager with LoadFromText or with FcmFile.Create and FromFcm, then compares
 * bounds, ids, line settings, selection and layer. ToFcm and CheckFcm also report the piece count
 * and warnings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ScanCanvas.Canvas;
using ScanCanvas.Fcm;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using ScanCanvas.UIOperationImplementer;
using Xunit;

namespace ScanCanvas.Tests
{
    public class FcmxTests
    {
        private static Rect Bounds(IScanCanvasObject obj) => obj.ObjFrame.RotatedBounds.Rect;

        // EngineHost.Create on a 12" mat (size and cut area) set before the first history snapshot
        private static Manager CreateOnMat() => EngineHost.Create(CanvasMatType.Inch12P);

        [Fact]
        public void SaveCanvasWithTwoShapesToFcmxTextAndLoadItBack()
        {
            var manager = CreateOnMat();
            var a = EngineHost.AddRect(manager, 1000, 1000, 2000, 1000);
            var b = EngineHost.AddRect(manager, 5000, 2000, 1500, 3000);
            // Only b is set to Draw, so the load must bring back the cut/draw setting per shape.
            b.LineProp.CutDraw = LineProperty.CutDrawType.Draw;
            manager.SelectionManager.SelectAndClear(b);
            // a second layer after the selected one
            manager.LayerManager.Create("Layer_1");

            var implementer = new FcmxImplementer();
            Assert.True(implementer.SaveToText(manager, "label", "two shapes", "me", "(c)", out var text));

            var loaded = CreateOnMat();
            Assert.True(implementer.LoadFromText(loaded, text, out var label, out var design, out var author, out var copyright));

            Assert.Equal(new[] { "label", "two shapes", "me", "(c)" }, new[] { label, design, author, copyright });
            var shapes = loaded.GetAllObjects<IFreeForm>().ToList();
            Assert.Equal(2, shapes.Count);
            // Shapes are found by the Ids they had before saving, so the load keeps Ids.
            var a2 = loaded.Find(a.Id);
            var b2 = (IFreeForm)loaded.Find(b.Id);
            // Exact Rect equality, with no tolerance, so positions must survive the text form
            // unchanged.
            Assert.Equal(Bounds(a), Bounds(a2));
            Assert.Equal(Bounds(b), Bounds(b2));
            Assert.Equal(LineProperty.CutDrawType.Draw, b2.LineProp.CutDraw);
            // The selection and the selected layer, whichever layer is selected after Layer_1 is
            // made, must come back by Id.
            Assert.Equal(new[] { b.Id }, loaded.SelectionManager.Items.Select(o => o.Id));
            Assert.Equal(manager.LayerManager.Selected.Id, loaded.LayerManager.Selected.Id);
        }

        [Fact]
        public void AnImageKeepsItsPlaceSizeAndAngleThroughFcmx()
        {
            var manager = CreateOnMat();
            string png;
            using (var bitmap = new SkiaSharp.SKBitmap(4, 3))
            using (var data = SkiaSharp.SKImage.FromBitmap(bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
            {
                png = System.Convert.ToBase64String(data.ToArray());
            }
            // as the program's AddImageElement places an image, then turned
            var image = new FreeFormBuilder(FigureType.Image, png).Build(manager);
            // Stretched to 8000 x 6000, moved to 4000,6000 and added, and only then turned 30
            // degrees.
            image.StretchBySize(8000, 6000, PointPosition.LeftTop, UnitConverter.Unit.sc);
            image.Move(4000, 6000, UnitConverter.Unit.sc);
            manager.CanvasManager.AddFreeForm(image, null, true, true, true);
            image.Angle = 30;

            var implementer = new FcmxImplementer();
            Assert.True(implementer.SaveToText(manager, "", "", "", "", out var text));
            var loaded = CreateOnMat();
            Assert.True(implementer.LoadFromText(loaded, text, out _, out _, out _, out _));

            var image2 = Assert.Single(loaded.GetAllObjects<IFreeForm>());
            Assert.Equal(30, image2.Angle);
            // Figure bounds are the unturned ones, since the turn is kept in Angle; values are
            // rounded to 3 places before comparing.
            Assert.Equal(new[] { 4000d, 6000, 8000, 6000 }, new[] { image2.Figure.GetBounds().Left, image2.Figure.GetBounds().Top, image2.Figure.GetBounds().Width, image2.Figure.GetBounds().Height }.Select(v => System.Math.Round(v, 3)));
            // the pixels' x axis runs along the image's width (the image stands upright)
            var matrix = System.Xml.Linq.XElement.Parse(text).Descendants("Matrix").Single();
            // 8000 wide over 4 pixels gives 2000 per pixel in M11, as 6000 over 3 does for the
            // height, and M12 of 0 keeps the turn out of the pixel matrix.
            Assert.Equal(0, (double)matrix.Element("M12"), 6);
            Assert.Equal(2000, (double)matrix.Element("M11"), 3);
        }

        [Fact]
        public void ExportShapeToFcmAndReadItBack()
        {
            var manager = CreateOnMat();
            var shape = EngineHost.AddRect(manager, 1000, 1000, 2000, 1000);

            byte[] bytes;
            FcmExportReturnValue result;
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    // The writer is disposed before ToArray so its data reaches the stream;
                    // MemoryStream.ToArray still works after the stream is closed.
                    result = new FcmxFile(manager).ToFcm(writer, 3, new byte[] { 1, 2 });
                }
                bytes = stream.ToArray();
            }

            Assert.True(result.Success);
            Assert.Equal(1, result.PieceCount);
            var fcm = FcmFile.Create(bytes);
            Assert.False(fcm.IsReadError);
            Assert.Equal(new byte[] { 1, 2 }, fcm.FileHeader.ThumbnailImage);
            // One rectangle gives one piece with one path, flagged to cut, with OpenOrClosePath
            // false.
            var path = Assert.Single(Assert.Single(fcm.CutData.PieceTable.Piece).Paths);
            Assert.True(path.PathHeader.PathToCut);
            Assert.False(path.PathHeader.OpenOrClosePath);

            var loaded = CreateOnMat();
            new FcmxFile(loaded).FromFcm(fcm);
            var shape2 = Assert.Single(loaded.GetAllObjects<IFreeForm>());
            Assert.Equal(Bounds(shape).Width, Bounds(shape2).Width, 6);
            Assert.Equal(Bounds(shape).Height, Bounds(shape2).Height, 6);
            // written in the machine's coordinates, read back where it was
            Assert.Equal(Bounds(shape).Left, Bounds(shape2).Left, 6);
            Assert.Equal(Bounds(shape).Top, Bounds(shape2).Top, 6);
        }

        [Fact]
        public void CheckFcmLeavesOutHiddenAndLockedShapesWithWarnings()
        {
            var manager = CreateOnMat();
            EngineHost.AddRect(manager, 1000, 1000, 2000, 1000);
            EngineHost.AddRect(manager, 4000, 1000, 2000, 1000).Visible = false;
            EngineHost.AddRect(manager, 7000, 1000, 2000, 1000).Locked = true;

            // Only the visible, unlocked rectangle counts as a piece; the two warnings are sorted
            // so their order does not matter.
            var result = new FcmxFile(manager).CheckFcm();

            Assert.True(result.Success);
            Assert.Equal(1, result.PieceCount);
            Assert.Equal(new[] { FcmExportReturnValue.WarningCode.WarS01, FcmExportReturnValue.WarningCode.WarS02 }, result.Warnings.OrderBy(w => w));
        }

        [Fact]
        public void AssetGroupIsExportedAsOnePiece()
        {
            var manager = CreateOnMat();
            var a = EngineHost.AddRect(manager, 1000, 1000, 2000, 1000);
            var b = EngineHost.AddRect(manager, 4000, 1000, 2000, 1000);
            b.LineProp.CutDraw = LineProperty.CutDrawType.Draw;
            manager.SelectionManager.Select(a, b);
            // Grouping with true makes an asset group of a cut shape and a draw shape, which ToFcm
            // writes as one piece of two paths; a null thumbnail is accepted.
            manager.GroupImpl.Grouping("asset", true);

            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    Assert.Equal(1, new FcmxFile(manager).ToFcm(writer, 3, null).PieceCount);
                }
                bytes = stream.ToArray();
            }

            Assert.Equal(2, Assert.Single(FcmFile.Create(bytes).CutData.PieceTable.Piece).Paths.Count);
        }
    }
}
