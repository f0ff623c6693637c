using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class ViewTests
    {
        [Fact]
        public void AClickOfTheZoomToolZoomsInAndViewHideMatTogglesTheMat()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "zoom.cwprj");

                // the same point of the canvas view before and after the zoom: two texts in different places
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin", "show menu", "menu Display_HideMat", "show menu",
                    "pick objectModeCollection 1", "mouse down 100 200", "mouse up 100 200", "type Hi", "click ZoomCommand", "mouse down 300 300", "mouse up 300 300",
                    "pick objectModeCollection 1", "mouse down 100 200", "mouse up 100 200", "type Hi", "file " + project, "menu File_SaveAs");

                Assert.Contains("  Display_HideMat \"Hide mat\"\n", output);
                Assert.Contains("  Display_HideMat \"Show mat\"\n", output);
                var texts = MacProgram.ReadProject(project).Split("<TextHeader>").Skip(1).Select(piece => Regex.Match(piece, "<StartPointCoordinatesX>([^<]*)<").Groups[1].Value).ToList();
                Assert.Equal(2, texts.Count);
                Assert.NotEqual(texts[0], texts[1]);
            }
        }
    }
}
