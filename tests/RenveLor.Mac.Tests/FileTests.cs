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
                var project = Path.Combine(program.Folder, "square.cwprj");
                var fcm = Path.Combine(program.Folder, "square.fcm");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "file " + project, "menu File_SaveAs",
                    "menu File_ExportFCM", "file " + fcm, "click buttonExport", "show");

                Assert.Contains("[window] \"square - ScanNCut Canvas\" MainWindow", output);
                Assert.Contains("buttonTransferUsb: ImageAndTitleButtonView \"Transfer via USB\" (hidden)", output);
                Assert.Contains("<PieceCount>1</PieceCount>", File.ReadAllText(project));
                Assert.True(new FileInfo(fcm).Length > 0);
            }
        }
    }
}
