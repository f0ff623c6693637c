/*
 * Checks single building blocks of the canvas engine. Each test builds its input by hand and
 * compares the output against values worked out from that input. The blocks covered are dash
 * splitting of a cut path, a rotated selection frame, SVG output of a rhinestone, colour text,
 * figures from the builder and mat sizes. Only BuilderMakesRectangleAndCircle needs a manager from
 * EngineHost; the other tests use the types directly.
 */
using System;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using SVGCircleAttr = ScanCanvas.Figure.UnionDivide.SVGCircleAttr;
using ScanCanvas.Fcmx;
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using Xunit;

namespace ScanCanvas.Tests
{
    public class FoundationTests
    {
        // FCM export: a 10 mm straight cut line with a 3 mm / 2 mm dash pattern becomes two dashes
        [Fact]
        public void DashedLineMakerCutsAStraightLineIntoDashes()
        {
            // One open segment of two points, from (0, 0) to 10 mm along x, with 1 mm as 100 SC as
            // the assertions below show.
            var seg = new FSegment { m_bOpen = true };
            seg.m_FLineArrayList.Add(new FLine { m_EndFPoint = new DoublePoint(0, 0) });
            seg.m_FLineArrayList.Add(new FLine { m_EndFPoint = new DoublePoint(UnitConverter.MMToSC(10), 0) });
            var path = new FPath();
            path.m_SegmentArrayList.Add(seg);

            // A new dash starts every 5 mm, so 0–3 mm and 5–8 mm fit; the next dash would begin at
            // 10 mm, the line's end, so only two are made.
            new DashedLineMaker().DividePathByDashPattern(new DashPattern(UnitConverter.MMToSC(3), UnitConverter.MMToSC(2)), ref path);

            // Each resulting segment is reduced to the x of its points, because the line lies on y
            // = 0 and x alone places it.
            var dashes = path.m_SegmentArrayList.Select(s => s.m_FLineArrayList.Select(l => l.m_EndFPoint.X).ToArray()).ToArray();
            Assert.Equal(2, dashes.Length);
            Assert.Equal(new[] { 0d, 300d }, dashes[0], new Tolerance());
            Assert.Equal(new[] { 500d, 800d }, dashes[1], new Tolerance());
        }

        // selection frame of an object rotated by 90 degrees around its centre
        [Fact]
        public void RotatedRectTurnsTheFrameAroundItsCentre()
        {
            var frame = new RotatedRect(new Rect(0, 0, 100, 50), 90);

            // Turning the corner (0, 0) by 90° about the centre (50, 25) turns its offset (-50,
            // -25) into (25, -50), which lands at (75, -25).
            Assert.Equal(75, frame.TopLeft.X, 9);
            Assert.Equal(-25, frame.TopLeft.Y, 9);
            Assert.Equal(new DoublePoint(50, 25), frame.Center);
            // The upright bounds swap width and height, giving 50 x 100 around the same centre.
            var outer = frame.Rect;
            Assert.Equal(25, outer.Left, 9);
            Assert.Equal(-25, outer.Top, 9);
            Assert.Equal(50, outer.Width, 9);
            Assert.Equal(100, outer.Height, 9);
            // (50, 70) lies within the turned frame's vertical span of -25 to 75, while (90, 25)
            // lies right of its x span of 25 to 75.
            Assert.True(frame.Contains(50, 70));
            Assert.False(frame.Contains(90, 25));
        }

        // rhinestone positions (SC, 1/100 mm) are written into SVG at 96 dpi
        [Fact]
        public void RhinestoneCircleIsWrittenIn96DpiPixels()
        {
            var stone = new SVGCircleAttr { cx = 2540, cy = 1270, r = 127, ss = 10 };

            // 2540 SC is 25.4 mm, one inch, which is 96 px; 1270 gives 48 and 127 gives 4.8, and
            // ss is written as given.
            Assert.Equal("<circle cx=\"96\" cy=\"48\" r=\"4.8\" ss=\"10\"/>", stone.ToSVGCircleStringWithDpi96Px());
        }

        [Fact]
        public void ColorTextIsArgbHex()
        {
            // The colour is held as one 32-bit ARGB number and written back as eight hex digits,
            // alpha first.
            Assert.Equal("#80FF0010", new Color(0x80FF0010).ToString());
        }

        [Fact]
        public void BuilderMakesRectangleAndCircle()
        {
            var manager = EngineHost.Create();

            // AddRectangle takes the opposite corner, so (100, 200) and (400, 0) make a 300 x 200
            // box whose perimeter is 1000.
            var rect = new FreeFormBuilder(FigureType.path).AddStart(100, 200).AddRectangle(400, 0).Build(manager);
            var circle = new FreeFormBuilder(FigureType.path).AddStart(0, 0).AddCircle(1000, 1000).Build(manager);

            Assert.True(rect.Figure.Figures.Figures[0].Closed);
            Assert.Equal(new Rect(100, 0, 300, 200), rect.Figure.Figures.GetBounds());
            Assert.Equal(1000, rect.Figure.Figures.Length, 6);
            Assert.Equal(new Rect(0, 0, 1000, 1000), circle.Figure.Figures.GetBounds());
            // The circle's length is compared only to zero decimal places against π times its 1000
            // diameter.
            Assert.Equal(Math.PI * 1000, circle.Figure.Figures.Length, 0);
        }

        [Fact]
        public void MatSizeInMm()
        {
            // the 12" mat: work area and margins make 304.8 mm; paper sizes are cut on the 12" or 24" mat
            Assert.Equal(304.8, CanvasSizeInfo.Inch12P.AllSize.W, 9);
            Assert.Equal(304.8, CanvasSizeInfo.Inch12P.AllSize.H, 9);
            Assert.Equal(CanvasSizeInfo.Inch24P.AllSizeSC, CanvasSizeInfo.GetMatSize(CanvasMatType.A3P, null));
            // roll feeder: the length given, less its top and bottom margins
            var roll = CanvasSizeInfo.GetInfo(CanvasMatType.RollFeederP, new DoubleSize(0, 100000));
            // 100000 SC is 1000 mm of roll, which is the AllHeight; the usable Height leaves 43.5
            // mm for the margins.
            Assert.Equal(956.5, roll.Height, 9);
            Assert.Equal(1000, roll.AllHeight, 9);
        }

        /// <summary>
        /// Lets Assert.Equal compare arrays of doubles within 1e-6. GetHashCode returns 0 for every
        /// value, so near-equal values are never told apart by their hash and always reach Equals.
        /// </summary>
        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => System.Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double d) => 0;
        }
    }
}
