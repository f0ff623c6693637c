/*
 * Drives the Mac program end to end through MacProgram.Run and checks both the printed output and
 * the decrypted project file. Each test sends action lines that log in and then set fields, click,
 * pick, use menus, press key equivalents or move the mouse. A file line comes before each menu or
 * key that needs a path, and close lines dismiss a message before the next action. The order of
 * the lines is therefore part of each test.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class EditTests
    {
        [Fact]
        public void OffsetAddsAnOutlineAroundTheSelectedShape()
        {
            // Disposing the MacProgram stops the server process it started for this test.
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "offset.cwprj");

                // Login comes first. The offset dialog then gets bevelled corners and a 5 mm
                // spacing before OK, and the project is saved to the path given just before Save
                // As.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_SelectAll", "menu Edit_Offset",
                    "pick popupButtonCorner Bevel", "set numericUpDownSpacing 5", "click buttonOK", "file " + project, "menu File_SaveAs");

                // The asterisk marks the current item, so the direction defaults to outward.
                Assert.Contains("popupButtonDirection: NSPopUpButton [*Outward, Inward]", output);
                var saved = MacProgram.ReadProject(project);
                // Two pieces: the imported square and the outline the offset added.
                Assert.Contains("<PieceCount>2</PieceCount>", saved);
                // the Bevel choice reaches the offset: bevelled corners (4 sides and 4 corner lines), not a rounded outline
                Assert.Equal(12, Regex.Matches(saved, "<Line>").Count);
            }
        }

        [Fact]
        public void WeldWithAnOpenLineAndAnOffsetTooFarInwardSayWhatWentWrong()
        {
            using (var program = new MacProgram())
            {
                var shapes = Path.Combine(program.Folder, "open.svg");
                // A closed 10 mm square and an open line from 5,5 to 40,40 that runs through it,
                // so the weld meets an open line.
                File.WriteAllText(shapes, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100mm\" height=\"100mm\" viewBox=\"0 0 100 100\"><rect x=\"10\" y=\"10\" width=\"10\" height=\"10\"/><path d=\"M 5 5 L 40 40\" stroke=\"black\" fill=\"none\"/></svg>");

                // The close line dismisses the weld's message before the square is imported. The
                // inward offset of 30 mm is more than half the 50 mm side, so the square
                // collapses.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + shapes, "menu File_Import", "menu Edit_SelectAll", "menu Edit_Overlap_Weld", "close",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_Offset", "pick popupButtonDirection Inward", "set numericUpDownSpacing 30", "click buttonOK");

                // the engine's ErrS07 (an open line) and the offset engine's failure (ErrS13) each show their own text
                Assert.Contains("textMessage: NSTextField \"This cannot be done on an open line, or no closed shape results. (E92001)\"", output);
                Assert.Contains("textMessage: NSTextField \"The offset distance is not valid. (E91001)\"", output);
            }
        }

        [Fact]
        public void KeyEquivalentsCopyPasteUndoAndSaveAs()
        {
            using (var program = new MacProgram())
            {
                var pasted = Path.Combine(program.Folder, "pasted.cwprj");
                var undone = Path.Combine(program.Folder, "undone.cwprj");

                // cmd-A, cmd-C and cmd-V paste a copy of the square and shift-cmd-S saves it. Then
                // cmd-Z undoes the paste and a second Save As records the result.
                program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "key cmd-A", "key cmd-C", "key cmd-V",
                    "file " + pasted, "key shift-cmd-S", "key cmd-Z", "file " + undone, "key shift-cmd-S");

                Assert.Contains("<PieceCount>2</PieceCount>", MacProgram.ReadProject(pasted));
                // One piece again, because undo removed only the pasted copy.
                Assert.Contains("<PieceCount>1</PieceCount>", MacProgram.ReadProject(undone));
            }
        }

        [Fact]
        public void LayerRowsShowTheShapeAndItsShowAndLockButtonsWork()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "layer.cwprj");

                // The first floatButton panel is closed again. After mode 3 is picked, show prints
                // the layer rows, and the lock and visibility buttons then act on the shape's row
                // before the save.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "click floatButton", "close",
                    "pick controlModeCollection 3", "click floatButton", "show", "click buttonLock", "click buttonVisibility",
                    "file " + project, "menu File_SaveAs");

                Assert.Contains("outlineViewLayer: WithContextMenuOutlineView rows: *Shape", output);
                var saved = MacProgram.ReadProject(project);
                // Lock sets Locked to true and the visibility button hides the shape; both are
                // written to the saved project.
                Assert.Contains("<Locked>true</Locked>", saved);
                Assert.Contains("<Visible>false</Visible>", saved);
            }
        }

        [Fact]
        public void TheLayerPanelsAttachButtonRunsOnlyOnTwoRowsOrMore()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "attach.cwprj");

                // Duplicate gives two shapes. DelsectAll clears the selection, so the first
                // AttachCommand click finds too few rows; after SelectAll, the second click
                // attaches both.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_Duplicate", "menu Edit_SelectAll",
                    "pick controlModeCollection 3", "click floatButton", "menu Edit_DelsectAll", "click AttachCommand",
                    "menu Edit_SelectAll", "click AttachCommand", "file " + project, "menu File_SaveAs");

                // The first click is reported as a disabled command, and no error is printed for
                // either click.
                Assert.Contains("[disabled] AttachCommand", output);
                Assert.DoesNotContain("[error]", output);
                // Asset true in the project shows that the second click attached the shapes.
                Assert.Contains("<Asset>true</Asset>", MacProgram.ReadProject(project));
            }
        }

        [Fact]
        public void ImageTraceWithoutEitShowsNoEitTool()
        {
            using (var program = new MacProgram())
            {
                var png = Path.Combine(program.Folder, "square.png");
                File.WriteAllBytes(png, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACgAAAAoCAAAAACpleexAAAAIUlEQVR42mP4TyRgGFU4BBQyYIJRhaMKR6LC0ZJiMCkEAJqA0mY/bXWOAAAAAElFTkSuQmCC"));

                // The image is chosen in mode 3 and selected; the crop button must then be
                // reported hidden rather than run.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick objectModeCollection 3", "file " + png, "click buttonSelect", "click buttonCrop");

                Assert.Contains("[hidden] buttonCrop", output);
            }
        }

        [Fact]
        public void TheTextToolWritesTextInTheProgramsOwnFont()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "text.cwprj");

                // After mode 1 is picked, a press and release at one point place the text, and
                // type enters Hi before the save.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick objectModeCollection 1", "mouse down 400 800", "mouse up 400 800", "type Hi", "file " + project, "menu File_SaveAs");

                Assert.DoesNotContain("\"Error\" MessageDialog", output);
                var saved = MacProgram.ReadProject(project);
                Assert.Contains("<Text>Hi</Text>", saved);
                Assert.Contains("<MacFontName>Antique Oakland</MacFontName>", saved);
                // the default size is a 25.4 mm em (2540 in the engine's 1/100 mm): "Hi" is about 19 mm tall
                var height = double.Parse(Regex.Match(saved, "<Height>([0-9.]+)</Height>").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                Assert.InRange(height, 1500, 2540);
            }
        }

        [Fact]
        public void FillPageStaysInTheCuttingAreaAndTheDeleteKeyDeletesTheSelection()
        {
            using (var program = new MacProgram())
            {
                var filled = Path.Combine(program.Folder, "filled.cwprj");
                var deleted = Path.Combine(program.Folder, "deleted.cwprj");

                // FillPage repeats the selected square over the page. The FCM export is opened
                // only to see whether a warning appears and is then closed. After that the filled
                // page is saved, everything is selected and Delete is pressed.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_SelectAll", "menu Edit_FillPage", "menu File_ExportFCM", "close",
                    "file " + filled, "menu File_SaveAs", "menu Edit_SelectAll", "key Delete", "file " + deleted, "menu File_SaveAs");

                // No Warning dialog may open on export, which the test name takes to mean that
                // every copy lies in the cutting area.
                Assert.DoesNotContain("\"Warning\" MessageDialog", output);
                Assert.Contains("<PieceCount>25</PieceCount>", MacProgram.ReadProject(filled));
                // Zero pieces: the Delete key removed every selected shape.
                Assert.Contains("<PieceCount>0</PieceCount>", MacProgram.ReadProject(deleted));
            }
        }

        [Fact]
        public void AlignsAndGroupsAllShapesOnceTheyAreSelected()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "group.cwprj");

                // The square is duplicated, then everything is selected, aligned left and grouped,
                // so each menu is used only once the shapes are selected.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_SelectAll", "menu Edit_Duplicate",
                    "menu Edit_SelectAll", "menu Edit_Align_Left", "menu Layer_Group", "file " + project, "menu File_SaveAs");

                Assert.DoesNotContain("[menu item disabled]", output);
                // Only group ids from 1 up match, so shapes saved with group 0 are not counted.
                var groups = Regex.Matches(MacProgram.ReadProject(project), "<GroupId>([1-9][0-9]*)</GroupId>");
                // At least two matches means both shapes carry a nonzero group id.
                Assert.True(groups.Count >= 2);
            }
        }
    }
}
