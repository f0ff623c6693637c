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
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "offset.cwprj");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_SelectAll", "menu Edit_Offset",
                    "set numericUpDownSpacing 5", "click buttonOK", "file " + project, "menu File_SaveAs");

                Assert.Contains("popupButtonDirection: NSPopUpButton [*Outward, Inward]", output);
                Assert.Contains("<PieceCount>2</PieceCount>", MacProgram.ReadProject(project));
            }
        }

        [Fact]
        public void TheTextToolWritesTextInTheProgramsOwnFont()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "text.cwprj");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick objectModeCollection 1", "mouse down 100 200", "mouse up 100 200", "type Hi", "file " + project, "menu File_SaveAs");

                Assert.DoesNotContain("\"Error\" MessageDialog", output);
                var saved = MacProgram.ReadProject(project);
                Assert.Contains("<Text>Hi</Text>", saved);
                Assert.Contains("<MacFontName>Antique Oakland</MacFontName>", saved);
            }
        }

        [Fact]
        public void AlignsAndGroupsAllShapesOnceTheyAreSelected()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "group.cwprj");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "menu Edit_SelectAll", "menu Edit_Duplicate",
                    "menu Edit_SelectAll", "menu Edit_Align_Left", "menu Layer_Group", "file " + project, "menu File_SaveAs");

                Assert.DoesNotContain("[menu item disabled]", output);
                var groups = Regex.Matches(MacProgram.ReadProject(project), "<GroupId>([1-9][0-9]*)</GroupId>");
                Assert.True(groups.Count >= 2);
            }
        }
    }
}
