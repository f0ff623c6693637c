/*
 * Runs whole shape jobs through the implementer classes on a manager from EngineHost. The jobs are
 * SVG import, text fitted to a line, weld, divide, subtract, crop, offset lines, weed boxes,
 * rhinestones, bitmap tracing and tiling. Most tests select shapes, call one implementer, then
 * check the success or error code and the bounds and enclosed areas of the shapes returned. Many
 * also check what is left selected on the layer. Bounds, AssertRect and Areas turn results into
 * plain numbers, and Bmp builds the bitmaps that the crop and trace tests read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using ScanCanvas.Tiling;
using ScanCanvas.UIOperationImplementer;
using Xunit;

namespace ScanCanvas.Tests
{
    // jobs through the implementers the view models call
    public class ShapeJobsTests
    {
        /// <summary>
        /// The upright bounding box of the object's rotated frame.
        /// </summary>
        private static Rect Bounds(IScanCanvasObject obj) => obj.ObjFrame.RotatedBounds.Rect;

        private static void AssertRect(double left, double top, double width, double height, Rect r)
        {
            // Rounding to three decimals lets tiny floating error pass while still comparing the
            // four values as exact numbers.
            Assert.Equal(new[] { left, top, width, height }, new[] { r.Left, r.Top, r.Width, r.Height }.Select(v => Math.Round(v, 3)));
        }

        // area enclosed by each sub-path, from 32 points along each segment
        private static double[] Areas(IFreeForm freeForm) => freeForm.Figure.ActualFigures.Figures.Select(fig =>
        {
            // Each segment is sampled at 32 evenly spaced lengths from its start. Its end point is
            // left to the next segment's start, so a closed sub-path is walked once, and the
            // corners of straight sides are among the samples, so rectangles come out exact.
            var pts = fig.Items.SelectMany(s => Enumerable.Range(0, 32).Select(i => s.GetPointAndAngle(s.Length * i / 32).Item1)).ToList();
            double a = 0;
            // The shoelace sum over the samples, wrapping back to the first, gives twice the
            // signed area.
            for (int i = 0; i < pts.Count; i++)
                a += pts[i].X * pts[(i + 1) % pts.Count].Y - pts[(i + 1) % pts.Count].X * pts[i].Y;
            // Abs and rounding to whole units make each sub-path, holes included, count as a
            // positive area of its own, sorted smallest first.
            return Math.Round(Math.Abs(a) / 2);
        }).OrderBy(a => a).ToArray();

        /// <summary>
        /// Two 1000 squares with the front moved 500 right and down, so they share a 500 x 500 area
        /// of 250000; back is passed to Select before front.
        /// </summary>
        private static Manager TwoOverlappingRects()
        {
            var manager = EngineHost.Create();
            var back = EngineHost.AddRect(manager, 0, 0, 1000, 1000);
            var front = EngineHost.AddRect(manager, 500, 500, 1000, 1000);
            manager.SelectionManager.Select(back, front);
            return manager;
        }

        [Fact]
        public void SvgWithPathRectAndTransformImports()
        {
            // 100 mm wide, viewBox 100: one user unit is 1 mm (100 sc)
            const string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100mm\" height=\"100mm\" viewBox=\"0 0 100 100\">" +
                "<path d=\"M10 10 h20 v10 h-20 z\"/>" +
                "<rect x=\"0\" y=\"0\" width=\"10\" height=\"5\" transform=\"translate(50 40) scale(2)\"/>" +
                "<g transform=\"rotate(90)\"><rect x=\"10\" y=\"-80\" width=\"30\" height=\"10\"/></g></svg>";

            var result = FreeFormBuilder.BuildFromSvg(EngineHost.Create(), svg);

            Assert.Equal(SvgBuildResult.SvgBuildError.None, result.Error);
            Assert.Equal(3, result.FreeForms.Length);
            // The path runs 10–30 by 10–20 user units, giving 1000, 1000 and 2000 x 1000 in SC.
            AssertRect(1000, 1000, 2000, 1000, Bounds(result.FreeForms[0]));
            // The 10 x 5 rect is scaled by 2 to 20 x 10, then moved to (50, 40).
            AssertRect(5000, 4000, 2000, 1000, Bounds(result.FreeForms[1]));
            // rotate(90) maps (x, y) to (−y, x), so x 10 to 40 and y −80 to −70 become x 70 to 80
            // and y 10 to 40.
            AssertRect(7000, 1000, 1000, 3000, Bounds(result.FreeForms[2]));
        }

        [Fact]
        public void SvgEllipseAndLineWithoutPositionStartAtTheOrigin()
        {
            // cx, cy and x1, y1 left out: 0
            const string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100mm\" height=\"100mm\" viewBox=\"0 0 100 100\">" +
                "<ellipse rx=\"20\" ry=\"10\"/><line x2=\"30\" y2=\"40\" stroke=\"black\"/></svg>";

            var result = FreeFormBuilder.BuildFromSvg(EngineHost.Create(), svg);

            Assert.Equal(SvgBuildResult.SvgBuildError.None, result.Error);
            Assert.Equal(2, result.FreeForms.Length);
            // The ellipse is centred on the origin, so its box reaches 20 units either side in x
            // and 10 in y.
            AssertRect(-2000, -1000, 4000, 2000, Bounds(result.FreeForms[0]));
            AssertRect(0, 0, 3000, 4000, Bounds(result.FreeForms[1]));
        }

        [Fact]
        public void TextFittedToALineStandsOnIt()
        {
            // 10 mm letters fitted to a line at 50 mm at the default alignment (Baseline): they stand on the line
            var manager = EngineHost.Create();
            // A straight open line at y = 5000 running from x 0 to 10000.
            var line = new FreeForm(manager, true, new PathSegmentCollections(new[] { new PathSegmentCollection(new IFreeFormSegment[] { new Line(new DoublePoint(0, 5000), new DoublePoint(10000, 5000)) }, false) }));
            var text = EngineHost.AddRect(manager, 0, 0, 100, 100); // a text object: fitting gives it its letters' outlines
            text.TextPath = new TextPath("AB", "DejaVu Sans", WinFontStyles.Normal, WinFontWeights.Normal, 1000, 0, ScanCanvas.Geometry.UnitConverter.Unit.sc);
            manager.CanvasManager.AddFreeForm(line, null, false, true, true);
            manager.SelectionManager.Select(text, line);

            manager.TextObjectImpl.CreatePathFitting(text, line);

            // A and B have no descenders, so the bottom of their outlines is the baseline, which
            // lies on the line.
            Assert.Equal(5000, Bounds(text).Bottom, 0);
        }

        [Fact]
        public void WeldOfTwoOverlappingRectangles()
        {
            var manager = TwoOverlappingRects();

            var result = new FreeFormOverlapImplementer(manager).Weld();

            Assert.True(result.Success);
            var shape = Assert.Single(result.Target);
            // The union covers 0–1500 both ways, and its area is 2 x 1000000 less the shared
            // 250000.
            AssertRect(0, 0, 1500, 1500, Bounds(shape));
            Assert.Equal(new[] { 1750000.0 }, Areas(shape));
            // The selection holds only the welded shape.
            Assert.Equal(new[] { shape.Id }, manager.LayerManager.Selected.Items.Items.Select(o => o.Id));
        }

        [Fact]
        public void DivideOfTwoOverlappingRectangles()
        {
            var manager = TwoOverlappingRects();

            var result = new FreeFormOverlapImplementer(manager).Divide();

            Assert.True(result.Success);
            // Divide yields the shared square of 250000 and two L-shaped remainders, each 1000000
            // − 250000.
            Assert.Equal(new[] { 250000.0, 750000.0, 750000.0 }, result.Target.SelectMany(Areas).OrderBy(a => a));
            Assert.Equal(3, manager.LayerManager.Selected.Items.Count);
        }

        [Fact]
        public void SubtractTakesTheFrontFromTheBack()
        {
            var manager = TwoOverlappingRects();

            var result = new FreeFormOverlapImplementer(manager).Subtract();

            Assert.True(result.Success);
            var shape = Assert.Single(result.Target);
            // Subtracting leaves an L within the back's old bounds; its 750000 is the back less
            // the shared square.
            AssertRect(0, 0, 1000, 1000, Bounds(shape));
            Assert.Equal(new[] { 750000.0 }, Areas(shape));
        }

        [Fact]
        public void SubtractThatCutsTheBackInTwoKeepsBothPieces()
        {
            // the front L lies along the bar's left side and crosses it
            var manager = EngineHost.Create();
            // The bar spans x 1000–2000 and y 0–2500, and the L covers its full width for y
            // 1000–2000.
            var bar = EngineHost.AddRect(manager, 1000, 0, 1000, 2500);
            var corners = new[] { new DoublePoint(0, 0), new DoublePoint(1000, 0), new DoublePoint(1000, 1000), new DoublePoint(2000, 1000), new DoublePoint(2000, 2000), new DoublePoint(0, 2000) };
            var front = new FreeForm(manager, true, new PathSegmentCollections(new[] { new PathSegmentCollection(
                corners.Select((p, i) => (IFreeFormSegment)new Line(p, corners[(i + 1) % corners.Length])).ToList(), true) }));
            manager.CanvasManager.AddFreeForm(front, null, false, true, true);
            manager.SelectionManager.Select(bar, front);

            var result = new FreeFormOverlapImplementer(manager).Subtract();

            Assert.True(result.Success);
            // Removing that band leaves a 1000 x 1000 piece above and a 1000 x 500 piece below,
            // kept as two sub-paths of one shape.
            Assert.Equal(new[] { 500000.0, 1000000.0 }, Areas(Assert.Single(result.Target)));
        }

        [Fact]
        public void CropCutsTheImageToTheShape()
        {
            var manager = EngineHost.Create();
            // A 2000 x 1000 all-white bitmap, since x0 = x1 = 0 leaves the black rectangle empty.
            var image = new FreeFormBuilder(FigureType.image, Convert.ToBase64String(Bmp(2000, 1000, 0, 0, 0, 0))).Build(manager);
            manager.CanvasManager.AddFreeForm(image, null, false, true, true);
            var shape = EngineHost.AddRect(manager, 1000, 500, 2000, 1000);
            manager.SelectionManager.Select(image, shape);

            var result = new FreeFormOverlapImplementer(manager).Crop();

            Assert.True(result.Success);
            var cropped = Assert.Single(result.Target);
            // The clip is the overlap of the shape (1000–3000, 500–1500) with the image's 0–2000
            // by 0–1000.
            AssertRect(1000, 500, 1000, 500, ((ScanCanvas.SCUIElements.ImageElement)cropped.Figure).Clip.GetBounds());
            Assert.Equal(new[] { cropped.Id }, manager.LayerManager.Selected.Items.Items.Select(o => o.Id));
        }

        [Fact]
        public void CropOfTwoShapesWithoutImageFails()
        {
            var manager = TwoOverlappingRects();

            var result = new FreeFormOverlapImplementer(manager).Crop();

            // With two plain shapes and no image, crop reports ErrS22 and leaves both shapes
            // selected.
            Assert.Equal(FreeFormCombinerError.ErrS22, result.Error);
            Assert.Equal(2, manager.LayerManager.Selected.Items.Count);
        }

        private static FreeFormOffsetLineResult OffsetSquare(double spacing, OffsetDirection direction, OffsetCornerType corner)
        {
            var manager = EngineHost.Create();
            // The 1000 square is selected alone, clearing any earlier selection.
            manager.SelectionManager.SelectAndClear(EngineHost.AddRect(manager, 0, 0, 1000, 1000));
            return FreeFormOffsetLineImplementer.CreateOffsetLine(manager, spacing, direction, false,
                OffsetSelectedOriginalLine.None, corner, new FreeFormOffsetLineParams());
        }

        [Fact]
        public void OffsetOfASquareOutwardAndInward()
        {
            var outward = Assert.Single(OffsetSquare(100, OffsetDirection.Outward, OffsetCornerType.Bevel).Target);
            var inward = Assert.Single(OffsetSquare(100, OffsetDirection.Inward, OffsetCornerType.Round).Target);

            AssertRect(-100, -100, 1200, 1200, outward.Figure.ActualFigures.GetBounds());
            Assert.Equal(new[] { 1420000.0 }, Areas(outward)); // bevelled corners: 4 triangles of 100 x 100 / 2 cut off
            // Going inward by 100 on each side leaves 800 x 800, and the area of 640000 shows the
            // inner corners stay square.
            AssertRect(100, 100, 800, 800, inward.Figure.ActualFigures.GetBounds());
            Assert.Equal(new[] { 640000.0 }, Areas(inward));
        }

        [Fact]
        public void InwardOffsetWiderThanTheSquareFails()
        {
            // 600 inward from each side of a 1000 square passes its centre at 500, so no outline
            // is left.
            var result = OffsetSquare(600, OffsetDirection.Inward, OffsetCornerType.Round);

            Assert.False(result.Success);
            Assert.Equal(FreeFormOffsetLineError.ErrS13, result.Error);
        }

        private static (Manager, IScanCanvasObject[]) WeedBox(WeedBoxType type)
        {
            var manager = EngineHost.Create();
            var a = EngineHost.AddRect(manager, 0, 0, 1000, 1000);
            var b = EngineHost.AddRect(manager, 2000, 0, 1000, 500);
            manager.SelectionManager.Select(a, b);
            // Shape a spans 0–1000 by 0–1000 and b spans 2000–3000 by 0–500, leaving a 1000 gap
            // between them.
            var setting = new WeedBoxSetting { Type = type, OffsetSpacing = 100, ObjectSpacing = 100, HorizontalLength = 5000, VerticalLength = 4000 };

            // The created weed boxes are read back from the layer's selection.
            Assert.True(FreeFormWeedBoxImplementer.CreateWeedBox(manager, setting, new FreeFormWeedBoxParams { Name = "weed" }));
            return (manager, manager.LayerManager.Selected.Items.Items.ToArray());
        }

        [Fact]
        public void WeedBoxAroundTwoShapes()
        {
            var (_, items) = WeedBox(WeedBoxType.RECURSIVE);

            // one group: the two shapes and the weed group (a box around both, a weed line in the gap)
            var group = Assert.Single(items).AsGroup();
            var weed = group.Items.Items.Single(o => o.Name == "weed").AsGroup();
            var lines = weed.Items.Items.Select(o => o.AsFreeForm().Figure.ActualFigures.GetBounds()).OrderBy(r => r.Width).ToArray();
            Assert.Equal(2, lines.Length);
            // The weed line stands upright in the middle of the gap at x 1500 and runs the box's
            // full height from −100 to 1100, so its width is 0.
            AssertRect(1500, -100, 0, 1200, lines[0]);
            // The box is both shapes' joint bounds, 0–3000 by 0–1000, widened by the 100 offset
            // spacing.
            AssertRect(-100, -100, 3200, 1200, lines[1]);
        }

        [Fact]
        public void EachShapeGetsItsOwnWeedBox()
        {
            // Each type runs on a fresh manager. Each returned item is a group holding a shape and
            // its weed box, ordered by the box's left edge.
            var boxes = new[] { WeedBoxType.EXTERNAL_OFFSET, WeedBoxType.FIXED_SIZE }.Select(type =>
                WeedBox(type).Item2.Select(g => Bounds(g.AsGroup().Items.Items.Single(o => o.Name == "weed"))).OrderBy(r => r.Left).ToArray()).ToArray();

            // offset: each shape's bounds widened by the spacing; fixed size: centred on each shape
            AssertRect(-100, -100, 1200, 1200, boxes[0][0]);
            AssertRect(1900, -100, 1200, 700, boxes[0][1]);
            // FIXED_SIZE centres 5000 x 4000 on a's centre (500, 500) and on b's centre (2500,
            // 250). That gives left and top −2000, −1500 for a and 0, −1750 for b.
            AssertRect(-2000, -1500, 5000, 4000, boxes[1][0]);
            AssertRect(0, -1750, 5000, 4000, boxes[1][1]);
        }

        [Fact]
        public void RhinestonesAlongACircle()
        {
            var manager = EngineHost.Create();
            // A circle of diameter 10000 centred on (5000, 5000).
            var circle = new FreeFormBuilder(FigureType.path).AddStart(0, 0).AddCircle(10000, 10000).Build(manager);
            manager.CanvasManager.AddFreeForm(circle, null, false, true, true);
            manager.SelectionManager.SelectAndClear(circle);
            var param = new RhinestoneArrrangementParam { ArrangeType = RhinestoneManager.ArrangementPatterns.AlongLine, RhinestoneSizeSS = 10, AlongLineSpacing = 100 };

            var result = RhinestoneManager.Instance.ArrangeRhinestoneData(manager, param, new FreeFormRhinestoneParams());

            // SS10 is 280 + 2 x 40 cut offset = 360 wide; pitch 460 along 10000 x pi gives 68 stones
            Assert.True(result.Success);
            // 10000 x π ≈ 31416, divided by the 460 pitch, is about 68.3, so 68 stones fit.
            Assert.Equal(68, result.Target.Count());
            Assert.All(result.Target, stone =>
            {
                var r = Bounds(stone);
                Assert.Equal(360, r.Width, 3);
                // Each stone's centre sits on the circle of radius 5000, within 10 inside or 1
                // outside it.
                Assert.InRange(r.CenterPoint.DistanceTo(new DoublePoint(5000, 5000)), 4990, 5001);
            });
            Assert.IsType<OrderMadeRhinestoneGroup>(Assert.Single(manager.LayerManager.Selected.Items.Items));
        }

        // 24-bit BMP, white, with a black rectangle [x0, x1) x [y0, y1)
        private static byte[] Bmp(int w, int h, int x0, int y0, int x1, int y1)
        {
            // Each row is padded to a multiple of 4 bytes, as BMP requires: 20 pixels give 60
            // bytes, while 5 would give 15, rounded up to 16.
            int stride = (w * 3 + 3) & ~3;
            var b = new byte[54 + stride * h];
            void Put(int at, int v) => BitConverter.GetBytes(v).CopyTo(b, at);
            b[0] = (byte)'B';
            b[1] = (byte)'M';
            // Standard BMP header fields at their fixed offsets: file size, pixel data offset 54,
            // info header size 40, width, height, one plane and 24 bits per pixel.
            Put(2, b.Length); Put(10, 54); Put(14, 40); Put(18, w); Put(22, h); b[26] = 1; b[28] = 24;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // Rows are stored bottom to top, so image row y goes to stored row h − 1 − y.
                    int at = 54 + (h - 1 - y) * stride + x * 3;
                    // All three colour bytes are 0 inside the rectangle and 255 elsewhere.
                    b[at] = b[at + 1] = b[at + 2] = (byte)(x >= x0 && x < x1 && y >= y0 && y < y1 ? 0 : 255);
                }
            return b;
        }

        [Fact]
        public void TraceOfASmallBitmap()
        {
            // The bitmap goes through a temporary file and is read back as bytes, then the file is
            // deleted.
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, Bmp(20, 16, 4, 3, 12, 9));
            var image = File.ReadAllBytes(file);
            File.Delete(file);
            // the fields ImageTraceManager.imageTraceParamSet sets for an outline trace
            var engine = new ShapeEngineC
            {
                m_imageFileBin = image, m_imageByteNum = image.Length, m_input_w = 20, m_input_h = 16, m_mask_w = 20, m_mask_h = 16,
                m_image_hdpi = 96, m_image_vdpi = 96, m_IsRemoveBG = true, m_cluster_count = 2, m_type = 1,
            };
            var elems = new List<SVGPathAttr>();
            Exception error = null;

            Assert.True(engine.ImageTraceInterFace(ref elems, false, true, ref error));

            var manager = EngineHost.Create();
            var shape = Assert.Single(new FreeFormImageTraceBuilder(manager).ImageTraceBuild(manager, elems));
            // The black rectangle spans pixels 4–12 by 3–9, so the traced outline is 8 x 6 with an
            // area of 48.
            AssertRect(4, 3, 8, 6, shape.Figure.Figures.GetBounds());
            Assert.Equal(new[] { 48.0 }, Areas(shape));
            Assert.Equal(LineProperty.CutDrawType.Cut, shape.LineProp.CutDraw);
        }

        [Fact]
        public void TilingOfALargeShape()
        {
            var manager = EngineHost.Create(CanvasMatType.Inch12P);
            var shape = EngineHost.AddRect(manager, 0, 0, 50000, 20000);
            var setting = new TileSetting { TilingSize = CanvasMatType.Inch12P, Overlap = 1000 };

            var count = setting.GetTilingCount(manager);
            // A 50000 x 20000 shape on 12-inch tiles with 1000 overlap takes two tiles across and
            // one down.
            Assert.Equal((2, 1), (count.Item1, count.Item2));

            // each tile's piece goes on a layer of its own, placed in the work area; a weeding box is drawn around it
            var pieces = new List<Rect>();
            for (int col = 0; col < 2; col++)
            {
                var part = setting.GetTilingArea(col, 0, 0);
                // Only the second tile gets 300. Only its pieces include a box 600 wider and
                // taller than the piece, so the box adds 300 on each side.
                using (var tiler = new TilingCreator(manager, new List<IFreeForm> { shape }, part, col == 1 ? 300 : (double?)null))
                {
                    Assert.Empty(tiler.Errors);
                    // While the tiler lives, the selected layer is the tiling layer. Disposing the
                    // tiler at the end of the using block gives back the earlier layer, which is
                    // checked after the loop.
                    Assert.Equal("_Tiling_", manager.LayerManager.Selected.Name);
                    pieces.AddRange(manager.GetAllObjectsOnLayer<IFreeForm>().Select(f => f.Figure.ActualFigures.GetBounds()).OrderBy(r => r.Width));
                }
            }

            // The first tile's piece is 29467 wide and the second's 21533; together they make
            // 51000, the 50000 shape plus the 1000 overlap, and 22133 by 20600 is the second piece
            // plus 300 each side.
            Assert.Equal(new[] { 29467.0, 21533, 22133 }, pieces.Select(r => Math.Round(r.Width)));
            Assert.Equal(new[] { 20000.0, 20000, 20600 }, pieces.Select(r => Math.Round(r.Height)));
            Assert.True(pieces[2].Contains(pieces[1], 0));
            // After both tilers are disposed, the selected layer holds only the original shape and
            // is visible.
            Assert.Same(shape, Assert.Single(manager.LayerManager.Selected.Items.Items));
            Assert.True(manager.LayerManager.Selected.Visible);
        }
    }
}
