using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using ScanCanvas.Fcm;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class FileTests
    {
        [Fact]
        public void ImportsAnSvgOntoTheMatThenSavesTheProjectExportsAnFcmFileAndOpensTheProjectAgain()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "square.cwprj");
                var fcm = Path.Combine(program.Folder, "square.fcm");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "file " + project, "menu File_SaveAs",
                    "menu File_ExportFCM", "file " + fcm, "click buttonExport", "menu File_New", "file " + project, "menu File_Open", "show");

                Assert.Contains("[window] \"square - ScanNCut Canvas\" MainWindow", output);
                // what 007's ThumbnailProvider reads without WPF: the decrypted project's header holds the thumbnail;
                // the .fcm starts with #FCM, then what FcmFile.Create reads
                var xml = XElement.Parse(MacProgram.ReadProject(project));
                Assert.Contains("<PieceCount>1</PieceCount>", xml.ToString());
                var thumbnail = Convert.FromBase64String(xml.Element("FileHeaderSection").Element("ThumbnailImage").Value);
                Assert.Equal("PNG", Encoding.ASCII.GetString(thumbnail, 1, 3));
                var bytes = File.ReadAllBytes(fcm);
                Assert.Equal("#FCM", Encoding.ASCII.GetString(bytes, 0, 4));
                Assert.Single(FcmFile.Create(bytes).CutData.PieceTable.Piece);
            }
        }
    }
}
