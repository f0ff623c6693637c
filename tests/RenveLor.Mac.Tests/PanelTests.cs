/*
 * Tests the control panels: one test dumps the windows on the first tab and on tab 1 and checks
 * label texts and the hidden or disabled state of paid features. The other test imports an SVG
 * square, selects it, changes its line type on tab 1 and its fill and line colours on tab 0, then
 * reads the values back from the saved project XML.
 */
using System.IO;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class PanelTests
    {
        [Fact]
        public void ThePanelsShowTheirTextsAndHidePaidFeatures()
        {
            using (var program = new MacProgram())
            {
                // Each "show" dumps the window: the first one on the starting tab, the second one
                // after switching to tab 1.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "show", "pick controlModeCollection 1", "show");

                Assert.Contains("TitleOperation: NSTextField \"Operation\"", output);
                // A paid-feature label is still listed, but it is marked hidden.
                Assert.Contains("LabelPierceSpacing: NSTextField \"Pierce spacing\" (hidden)", output);
                Assert.Contains("LabelAlignObjects: NSTextField \"Align objects\"", output);
                // This control is both disabled and hidden.
                Assert.Contains("ShowWeedingBox: NSButton \"Weeding box\" (disabled) (hidden)", output);
            }
        }

        [Fact]
        public void TheToolbarAndPropertyTabChangeTheSelectedShapesLineTypeAndColours()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "line.cwprj");

                // WriteSquareSvg's path feeds the "file" before File_Import. Edit_SelectAll comes
                // first because the line-attribute popup and the colour wells act on the
                // selection, and each lives on its own tab.
                program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_SelectAll", "pick controlModeCollection 1",
                    "pick popupButtonLineAttribute Draw", "pick controlModeCollection 0", "set FillNSColor #FF0000", "set LineNSColor #00FF00",
                    "file " + project, "menu File_SaveAs");

                var saved = MacProgram.ReadProject(project);
                Assert.Contains("<CutDraw>Draw</CutDraw>", saved);
                // This is the numeric form in which the project stores the #FF0000 fill set
                // earlier.
                Assert.Contains("<FillColor>4294901760</FillColor>", saved);
                // This is the stored form of the #00FF00 line colour.
                Assert.Contains("<StrokeColor>4278255360</StrokeColor>", saved);
            }
        }
    }
}
