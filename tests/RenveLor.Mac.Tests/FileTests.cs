using System.IO;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class FileTests
    {
        [Fact]
        public void ImportsAnSvgOntoTheMatThenSavesTheProjectAndExportsAnFcmFile()
        {
            using (var program = new MacProgram())
            {
                var svg = Square(program);
                var project = Path.Combine(program.Folder, "square.cwprj");
                var fcm = Path.Combine(program.Folder, "square.fcm");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + svg, "menu File_Import", "file " + project, "menu File_SaveAs",
                    "menu File_ExportFCM", "file " + fcm, "click buttonExport", "show");

                Assert.Contains("[window] \"square - ScanNCut Canvas\" MainWindow", output);
                Assert.Contains("<PieceCount>1</PieceCount>", File.ReadAllText(project));
                Assert.True(new FileInfo(fcm).Length > 0);
            }
        }

        [Fact]
        public void OffsetAddsAnOutlineAroundTheSelectedShape()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "offset.cwprj");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + Square(program), "menu File_Import", "menu Edit_SelectAll", "menu Edit_Offset",
                    "set numericUpDownSpacing 5", "click buttonOK", "file " + project, "menu File_SaveAs");

                Assert.Contains("popupButtonDirection: NSPopUpButton [*Outward, Inward]", output);
                Assert.Contains("<PieceCount>2</PieceCount>", File.ReadAllText(project));
            }
        }

        private static string Square(MacProgram program)
        {
            var svg = Path.Combine(program.Folder, "square.svg");
            File.WriteAllText(svg, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100mm\" height=\"100mm\" viewBox=\"0 0 100 100\"><rect x=\"10\" y=\"10\" width=\"50\" height=\"50\"/></svg>");
            return svg;
        }
    }
}
