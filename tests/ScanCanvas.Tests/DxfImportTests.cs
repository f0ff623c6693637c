/*
 * Tests DXF import through FreeFormBuilder.BuildFromDxf: plain entities, a block placed by INSERT
 * with scale and rotation, input that is not DXF, and a scale prompt that returns 0. A helper
 * wraps entity and block text in a minimal DXF file, and another checks a shape's bounds in sc
 * units rounded to whole numbers.
 */
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using Xunit;

namespace ScanCanvas.Tests
{
    public class DxfImportTests
    {
        private static string Dxf(string entities, string blocks = "")
        {
            // DXF is read as pairs of lines, a group code and then its value. The BLOCKS section
            // comes before ENTITIES, so blocks exist before an INSERT refers to them.
            return "0\nSECTION\n2\nBLOCKS\n" + blocks + "0\nENDSEC\n0\nSECTION\n2\nENTITIES\n" + entities + "0\nENDSEC\n0\nEOF\n";
        }

        private static void AssertBounds(IFreeForm freeForm, double left, double top, double right, double bottom)
        {
            // The bounds are compared with precision 0, meaning whole sc units.
            Rect r = freeForm.ObjFrame.Bounds;
            Assert.Equal(left, r.Left, 0);
            Assert.Equal(top, r.Top, 0);
            Assert.Equal(right, r.Right, 0);
            Assert.Equal(bottom, r.Bottom, 0);
        }

        [Fact]
        public void LineAndCircleImportAsTwoFreeForms()
        {
            IManager manager = EngineHost.Create();
            // The LINE runs from (0,0) to (100,50). The CIRCLE has its centre at (150,25) and
            // radius 25, and the last argument supplies a scale of 1.
            string dxf = Dxf("0\nLINE\n8\n0\n10\n0\n20\n0\n11\n100\n21\n50\n0\nCIRCLE\n8\n0\n10\n150\n20\n25\n40\n25\n");

            // 1 unit = 1 mm = 100 sc; Y up in DXF, the drawing's top left at the origin
            SvgBuildResult result = FreeFormBuilder.BuildFromDxf(manager, dxf, () => 1.0);

            Assert.Equal(SvgBuildResult.SvgBuildError.None, result.Error);
            Assert.Equal(2, result.FreeForms.Length);
            // The drawing's top is y = 50, so the line's y of 50 maps to 0 and its y of 0 maps to
            // 5000; x from 0 to 100 maps to 0 to 10000.
            AssertBounds(result.FreeForms[0], 0, 0, 10000, 5000);
            // The circle spans x 125 to 175, which is 12500 to 17500, and y 0 to 50, which is 0 to
            // 5000.
            AssertBounds(result.FreeForms[1], 12500, 0, 17500, 5000);
        }

        [Fact]
        public void InsertPlacesBlockScaledAndRotated()
        {
            // Block R has its base at (0,0) and holds a closed (70 = 1) 20 x 10 rectangle.
            string block = "0\nBLOCK\n2\nR\n10\n0\n20\n0\n0\nLWPOLYLINE\n70\n1\n10\n0\n20\n0\n10\n20\n20\n0\n10\n20\n20\n10\n10\n0\n20\n10\n0\nENDBLK\n";
            // The INSERT places R at (100,50), scaled 2 on x and y (codes 41 and 42) and turned 90
            // degrees (code 50).
            string dxf = Dxf("0\nLINE\n10\n0\n20\n0\n11\n100\n21\n10\n0\nINSERT\n2\nR\n10\n100\n20\n50\n41\n2\n42\n2\n50\n90\n", block);

            SvgBuildResult result = FreeFormBuilder.BuildFromDxf(EngineHost.Create(), dxf, () => 1.0);

            Assert.Equal(2, result.FreeForms.Length);
            // Scaled, the rectangle is 40 x 20; turned 90 degrees it spans x from -20 to 0 and y
            // from 0 to 40, and moved it spans x 80 to 100 and y 50 to 90. The top is therefore y
            // = 90, and the line's y range of 0 to 10 becomes 8000 to 9000.
            AssertBounds(result.FreeForms[0], 0, 8000, 10000, 9000);
            // The rectangle's y range of 50 to 90 becomes 0 to 4000, and its x range of 80 to 100
            // becomes 8000 to 10000.
            AssertBounds(result.FreeForms[1], 8000, 0, 10000, 4000);
        }

        [Fact]
        public void TextThatIsNoDxfGivesXmlErrorAndNoObject()
        {
            // SVG text is not read as DXF and is rejected with XmlError.
            SvgBuildResult result = FreeFormBuilder.BuildFromDxf(EngineHost.Create(), "<svg/>\n", () => 1.0);

            Assert.Equal(SvgBuildResult.SvgBuildError.XmlError, result.Error);
            Assert.Empty(result.ScanCanvasObjects);
        }

        [Fact]
        public void CancelledScaleDialogImportsNothing()
        {
            // A scale of 0 from the prompt counts as cancelled: there is no error and there are no
            // objects.
            SvgBuildResult result = FreeFormBuilder.BuildFromDxf(EngineHost.Create(), Dxf("0\nLINE\n10\n0\n20\n0\n11\n1\n21\n1\n"), () => 0);

            Assert.Equal(SvgBuildResult.SvgBuildError.None, result.Error);
            Assert.Empty(result.ScanCanvasObjects);
        }
    }
}
