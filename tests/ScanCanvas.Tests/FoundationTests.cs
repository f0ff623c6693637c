using System.Linq;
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
            var seg = new FSegment { m_bOpen = true };
            seg.m_FLineArrayList.Add(new FLine { m_EndFPoint = new DoublePoint(0, 0) });
            seg.m_FLineArrayList.Add(new FLine { m_EndFPoint = new DoublePoint(UnitConverter.MMToSC(10), 0) });
            var path = new FPath();
            path.m_SegmentArrayList.Add(seg);

            new DashedLineMaker().DividePathByDashPattern(new DashPattern(UnitConverter.MMToSC(3), UnitConverter.MMToSC(2)), ref path);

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

            Assert.Equal(75, frame.TopLeft.X, 9);
            Assert.Equal(-25, frame.TopLeft.Y, 9);
            Assert.Equal(new DoublePoint(50, 25), frame.Center);
            var outer = frame.Rect;
            Assert.Equal(25, outer.Left, 9);
            Assert.Equal(-25, outer.Top, 9);
            Assert.Equal(50, outer.Width, 9);
            Assert.Equal(100, outer.Height, 9);
            Assert.True(frame.Contains(50, 70));
            Assert.False(frame.Contains(90, 25));
        }

        // rhinestone positions (SC, 1/100 mm) are written into SVG at 96 dpi
        [Fact]
        public void RhinestoneCircleIsWrittenIn96DpiPixels()
        {
            var stone = new SVGCircleAttr { cx = 2540, cy = 1270, r = 127, ss = 10 };

            Assert.Equal("<circle cx=\"96\" cy=\"48\" r=\"4.8\" ss=\"10\"/>", stone.ToSVGCircleStringWithDpi96Px());
        }

        [Fact]
        public void ColorTextIsArgbHex()
        {
            Assert.Equal("#80FF0010", new Color(0x80FF0010).ToString());
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => System.Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double d) => 0;
        }
    }
}
