using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class ViewTests
    {
        [Fact]
        public void TheMatFitsTheCanvasTheZoomToolAndZoomToSelectionZoomAndViewHideMatTogglesTheMat()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "zoom.cwprj");

                // the same point of the canvas view before and after the zoom: two texts in different places
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin", "show menu", "menu Display_HideMat", "show menu",
                    "pick objectModeCollection 1", "mouse down 400 800", "mouse up 400 800", "type Hi", "click ZoomCommand", "mouse down 600 900", "mouse up 600 900", "show",
                    "pick objectModeCollection 1", "mouse down 400 800", "mouse up 400 800", "type Hi", "file " + project, "menu File_SaveAs",
                    "click ZoomCommand", "mouse down 1200 1800", "mouse drag 1300 1900", "mouse up 1300 1900", "show",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Display_ZoomSelected", "show");

                // Both labels appear because the menu is shown before and after View > Hide mat.
                Assert.Contains("  Display_HideMat \"Hide mat\"\n", output);
                Assert.Contains("  Display_HideMat \"Show mat\"\n", output);
                // the 680 x 760 canvas: the mat fits it (41.5 %), a click doubles the zoom, a drag of 100 px zooms to that square and a third
                // around it (100 px at 83 % is 27.7 mm: 680 px / 36.9 mm = 423 %), the 50 mm square with a third around it: 680 px / 66.7 mm = 234 %
                var zooms = Regex.Matches(output, "numericUpDownZoom: NumericUpDownView \"([0-9]+) %\"").Select(m => m.Groups[1].Value).ToList();
                // Only the last four readings count; whatever comes before them is ignored. 41.5 %
                // prints as 42.
                Assert.Equal(new[] { "42", "83", "423", "234" }, zooms.Skip(zooms.Count - 4));
                // The piece before the first <TextHeader> holds no text, hence Skip(1). Each
                // text's X start point is taken.
                var texts = MacProgram.ReadProject(project).Split("<TextHeader>").Skip(1).Select(piece => Regex.Match(piece, "<StartPointCoordinatesX>([^<]*)<").Groups[1].Value).ToList();
                Assert.Equal(2, texts.Count);
                // Both texts were typed at 400, 800 on the view. A different X proves the zoom
                // moved what that point shows.
                Assert.NotEqual(texts[0], texts[1]);
            }
        }
    }
}
