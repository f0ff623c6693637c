/*
 * Drives the Mac program end to end: each test starts a MacProgram, passes Run a script of
 * commands that logs in and then sets fields, clicks, picks entries and opens menus, and checks
 * the text dump Run returns. Projects are saved into the program's Folder and read back with
 * ReadProject, so the dump and the saved file are checked together. Each file command comes just
 * before the step that asks for a path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void ControlPanelTabsShowTheirPanelsAndTheGatedTabStaysHidden()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "mat.cwprj");

                // Pick indices count from zero: picking 1 on popupButtonArtboardSize moves the
                // asterisk, which marks the chosen entry, from the 305 x 305 mm item to the 305 x
                // 610 mm item.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick controlModeCollection 2", "pick controlModeCollection 4", "show menu", "menu Display_HideMat", "pick popupButtonArtboardSize 1", "show",
                    "file " + project, "menu File_SaveAs");

                // the Rhinestone tab keeps its place, hidden behind its gate; the canvas-area tab shows the mat sizes, the mat chosen,
                // and its show-mat box agrees with View > Hide mat; a new canvas shows its mat
                Assert.Contains("[hidden] controlModeCollection 2", output);
                // Contains does not check order, so these asserts show that the states before and
                // after the pick both appear in the dump, not which comes first.
                Assert.Contains("popupButtonArtboardSize: NSPopUpButton [*305 x 305 mm, 305 x 610 mm]", output);
                Assert.Contains("checkBoxShowMat: NSButton \"\" (off)", output);
                // The two-space indent and the trailing newline pin the whole menu line, so an
                // item whose title only starts with Hide mat does not match.
                Assert.Contains("  Display_HideMat \"Hide mat\"\n", output);
                Assert.Contains("popupButtonArtboardSize: NSPopUpButton [305 x 305 mm, *305 x 610 mm]", output);
                var saved = MacProgram.ReadProject(project);
                Assert.Contains("<MatVisible>false</MatVisible>", saved);
                // The value is compared as text, so a change in how the number is written fails
                // the test as well.
                Assert.Contains("<CuttingAreaHeight>60360</CuttingAreaHeight>", saved);
            }
        }

        [Fact]
        public void ClicksReachTheToolbarTheShapeLibraryAndTheAccountWindowsClose()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "shape.cwprj");

                // The one shape that buttonShape 2 adds is what makes PieceCount 1 in the saved
                // project, and CloseWindow acts on the Account window that Help_AccountSetting
                // opened.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "click ZoomCommand", "click buttonShape 2", "menu Help_AccountSetting", "click CloseWindow", "file " + project, "menu File_SaveAs");

                // Checked against the whole dump, so an error line from any step fails the test.
                Assert.DoesNotContain("[error]", output);
                Assert.Contains("[window close] \"Account\"", output);
                Assert.Contains("<PieceCount>1</PieceCount>", MacProgram.ReadProject(project));
            }
        }

        [Fact]
        public void ImageTraceMeasuresTheImageAtItsResolutionAndListsItsMethods()
        {
            using (var program = new MacProgram())
            {
                // 96 x 48 pixels at 96 dpi
                var image = Path.Combine(program.Folder, "square.png");
                File.WriteAllBytes(image, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGAAAAAwCAAAAADLfSATAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAANElEQVR42u3WsQ0AMAgEsd9/aTIDQqRAvgXcXmq5AAAAwABIMwAAAAAAAICrgHUEAAAfgQd44HNEmTj6kAAAAABJRU5ErkJggg=="));

                // 60 x 30 pixels at 300 x 150 dpi (5.1 mm square), reduced to 150 dpi across
                var wide = Path.Combine(program.Folder, "wide.png");
                File.WriteAllBytes(wide, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAADwAAAAeCAAAAABV8yKTAAAACXBIWXMAAC4jAAAXEgGVQubbAAAAH0lEQVR42mNgwAv+4wUMo5pHNY9qHtU8qnlU83DWDABzxoCqmMjoRQAAAABJRU5ErkJggg=="));

                // The close step dismisses the first image before the second is selected, so both
                // images' sizes land in one dump.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick objectModeCollection 3", "file " + image, "click buttonSelect", "close", "file " + wide, "click buttonSelect");

                // Sizes are pixels over dpi: 96 / 96 in is 25.4 mm and 48 / 96 in is 12.7 mm; for
                // the second image 60 / 300 in and 30 / 150 in are both 5.08 mm, shown as 5.1 mm.
                Assert.Contains("labelWidthValue: NSTextField \"25.4 mm\"", output);
                Assert.Contains("labelHeightValue: NSTextField \"12.7 mm\"", output);
                Assert.Contains("labelWidthValue: NSTextField \"5.1 mm\"", output);
                Assert.Contains("labelHeightValue: NSTextField \"5.1 mm\"", output);
                // The asterisk marks the chosen method, so Outline must be listed first and
                // chosen.
                Assert.Contains("popupOption: NSPopUpButton [*Outline", output);
            }
        }

        [Fact]
        public void AnImageAbove150DpiIsReducedTo150DpiAtItsSizeAndItsTraceLiesOnIt()
        {
            using (var program = new MacProgram())
            {
                // 400 x 300 pixels at 300 dpi (33.9 x 25.4 mm), black from 6.35 to 19.05 mm below its top
                var image = Path.Combine(program.Folder, "square300.png");
                File.WriteAllBytes(image, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAZAAAAEsAQAAAADFzNhvAAAACXBIWXMAAC4jAAAuIwF4pT92AAAAVUlEQVR42u3ZMREAIAwEwXcQ/y5xAAoo6BJmr18Fl/1cEARBEARBEARBEGQWWblUCIIgCIIgCIIgCIIgCIIgCIIgCIIgSC/iiSMIgiAIgiAIgiC/kAPEHMiUUoNIzwAAAABJRU5ErkJggg=="));
                var project = Path.Combine(program.Folder, "trace.cwprj");

                // buttonOK accepts the trace so its outline is on the canvas before the save; the
                // width 400 / 300 in is 33.87 mm, shown as 33.9 mm.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick objectModeCollection 3", "file " + image, "click buttonSelect", "click buttonOK", "file " + project, "menu File_SaveAs");

                // the image is pasted at 3 mm; the outline's Y (1/100 mm) are those of the black part on it
                Assert.Contains("labelWidthValue: NSTextField \"33.9 mm\"", output);
                // Y values are stored in 1/100 mm and divided by 100 into mm, parsed with the
                // invariant culture so a decimal comma locale does not break the parse.
                var ys = Regex.Matches(MacProgram.ReadProject(project), "<Y>([^<]*)</Y>").Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) / 100).ToList();
                // Expected edges: the 3 mm paste offset plus 6.35 gives 9.35 and plus 19.05 gives
                // 22.05, with 0.2 mm allowed for tracing.
                Assert.Equal(9.35, ys.Min(), 0.2);
                Assert.Equal(22.05, ys.Max(), 0.2);
            }
        }
    }
}
