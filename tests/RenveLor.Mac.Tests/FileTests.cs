/*
 * End-to-end tests that run the Mac program through MacProgram with a script of commands (set,
 * click, menu, pick, file, close, show), each test in its own folder that the using block
 * disposes. The tests check the returned output text for window, control and message states. They
 * also inspect the saved project, read as XML through MacProgram.ReadProject, including its base64
 * PNG thumbnail, and the exported files. In the pixel checks, a pixel counts as dark when its
 * alpha is above 128 and its blue is below 80.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ScanCanvas.Fcm;
using SkiaSharp;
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

                // Each test logs in first; a file command comes before the step that asks for a
                // path, such as an import, a save or an export button.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "file " + project, "menu File_SaveAs",
                    "menu File_ExportFCM", "file " + fcm, "click buttonExport", "menu File_New", "file " + project, "menu File_Open", "show");

                // After reopening, the window title carries the project's name.
                Assert.Contains("[window] \"square - ScanNCut Canvas\" MainWindow", output);
                Assert.Contains("buttonTransferUsb: ImageAndTitleButtonView \"Transfer via USB\" (hidden)", output);
                // what 007's ThumbnailProvider reads without WPF: the decrypted project's header holds the thumbnail;
                // the .fcm starts with #FCM, then what FcmFile.Create reads
                var xml = XElement.Parse(MacProgram.ReadProject(project));
                Assert.Contains("<PieceCount>1</PieceCount>", xml.ToString());
                var thumbnail = Convert.FromBase64String(xml.Element("FileHeaderSection").Element("ThumbnailImage").Value);
                // Bytes 1 to 3 of a PNG spell "PNG".
                Assert.Equal("PNG", Encoding.ASCII.GetString(thumbnail, 1, 3));
                // the artboard (304.8 mm) over its 256 px: the square (3..53 mm) lies at px 3..43
                using (var bitmap = SKBitmap.Decode(thumbnail))
                {
                    // Scans row 20 of the thumbnail for dark pixels; the first and last columns
                    // found give the square's horizontal span.
                    var dark = Enumerable.Range(0, bitmap.Width).Where(x => bitmap.GetPixel(x, 20) is var c && c.Alpha > 128 && c.Blue < 80).ToList();
                    Assert.Equal((3, 43), (dark.First(), dark.Last()));
                }
                var bytes = File.ReadAllBytes(fcm);
                Assert.Equal("#FCM", Encoding.ASCII.GetString(bytes, 0, 4));
                // ThumbnailProvider's walk: 24 bytes, three comments (empty), 2 bytes, the thumbnail's length, the thumbnail (a BMP of that length)
                Assert.Equal(new byte[3], bytes[24..27]);
                Assert.Equal("BM", Encoding.ASCII.GetString(bytes, 33, 2));
                // The length stored at 29 must equal the BMP's own file-size field, which sits two
                // bytes into the BMP at 35.
                Assert.Equal(BitConverter.ToInt32(bytes, 29), BitConverter.ToInt32(bytes, 35));
                // The file must also parse back, with exactly one piece.
                Assert.Single(FcmFile.Create(bytes).CutData.PieceTable.Piece);
            }
        }

        [Fact]
        public void TheSavedFileIsARecentFileImportErrorsSayWhatWentWrongAndAnImageLandsAtTheWorkAreasCorner()
        {
            using (var program = new MacProgram())
            {
                var badSvg = Path.Combine(program.Folder, "bad.svg");
                var badPng = Path.Combine(program.Folder, "bad.png");
                // Files with the right extensions but invalid contents; each failed import is
                // followed by close to dismiss its message.
                File.WriteAllText(badSvg, "not svg");
                File.WriteAllText(badPng, "not png");
                var png = Path.Combine(program.Folder, "square.png");
                File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGAAAAAwCAAAAADLfSATAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAANElEQVR42u3WsQ0AMAgEsd9/aTIDQqRAvgXcXmq5AAAAwABIMwAAAAAAAICrgHUEAAAfgQd44HNEmTj6kAAAAABJRU5ErkJggg=="));
                // 20 x 10 pixels at 100 x 50 dpi: 5.1 mm square
                var tall = Path.Combine(program.Folder, "tall.png");
                File.WriteAllBytes(tall, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABQAAAAKCAAAAACRPiE6AAAACXBIWXMAAA9hAAAHsQEnFDPOAAAAEUlEQVR42mNggIP/cMAwlAUB6/xjnSE2zw0AAAAASUVORK5CYII="));

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + program.WriteSquareSvg(), "menu File_Import", "file " + Path.Combine(program.Folder, "recent.cwprj"), "menu File_SaveAs", "menu recent.cwprj",
                    "file " + badSvg, "menu File_Import", "close", "file " + badPng, "menu File_Import", "close",
                    "file " + png, "menu File_Import", "pick controlModeCollection 1", "show", "file " + tall, "menu File_Import", "show");

                // The saved file must appear as a menu item, so the "menu recent.cwprj" step found
                // it.
                Assert.DoesNotContain("[no menu item]", output);
                // One error code is expected for the bad SVG and another for the bad PNG.
                Assert.Contains("textMessage: NSTextField \"Could not open the file. (E11008)\"", output);
                Assert.Contains("(E12002)\"", output);
                // the work area's corner, where an SVG's outline lands too
                Assert.Contains("numericUpDownX: NumericUpDownView \"3.0 mm\"", output);
                // Width and height both come out as 5.1 mm even though the pixel grid is 20 × 10,
                // because the two axes have different dpi.
                Assert.Contains("numericUpDownW: NumericUpDownView \"5.1 mm\"", output);
                Assert.Contains("numericUpDownH: NumericUpDownView \"5.1 mm\"", output);
            }
        }

        [Fact]
        public void AnImageIsDrawnOverItsOutlineWhateverItsDpi()
        {
            using (var program = new MacProgram())
            {
                // 8 x 6 pixels at 96 dpi with a dark bottom-right quarter, and the same pixels with no resolution (72 dpi)
                var at96 = Path.Combine(program.Folder, "at96.png");
                var at72 = Path.Combine(program.Folder, "at72.png");
                File.WriteAllBytes(at96, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAGCAIAAABxZ0isAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAAFElEQVR4nGP4jwMwUCbBgAxIlgAAnv9rlcj45cIAAAAASUVORK5CYII="));
                File.WriteAllBytes(at72, SKImage.FromBitmap(SKBitmap.Decode(at96)).Encode(SKEncodedImageFormat.Png, 100).ToArray());
                var project = Path.Combine(program.Folder, "images.cwprj");

                // Both images are set to the same width of 90, at X 0 and X 110, so their drawn
                // dark quarters should match whatever dpi each file carries.
                program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + at96, "menu File_Import", "pick controlModeCollection 1", "set numericUpDownX 0", "set numericUpDownW 90",
                    "file " + at72, "menu File_Import", "set numericUpDownX 110", "set numericUpDownW 90", "file " + project, "menu File_SaveAs");

                // the thumbnail (the canvas drawn by its views): both dark quarters are as wide as each other
                var xml = XElement.Parse(MacProgram.ReadProject(project));
                using (var thumbnail = SKBitmap.Decode(Convert.FromBase64String(xml.Element("FileHeaderSection").Element("ThumbnailImage").Value)))
                {
                    // Collects every column that has a dark pixel in any row.
                    var dark = Enumerable.Range(0, thumbnail.Width).Where(x => Enumerable.Range(0, thumbnail.Height).Any(y => thumbnail.GetPixel(x, y) is var c && c.Alpha > 128 && c.Blue < 80)).ToList();
                    // Finds the index where a second run of dark columns begins: for dark columns
                    // 10 to 14 and 30 to 34, gap is 5.
                    var gap = dark.FindIndex(x => x > dark[0] + 1 && !dark.Contains(x - 1));
                    Assert.InRange(gap, 1, dark.Count - 1);
                    // The two runs may differ in width by at most one pixel: in the example above,
                    // 5 - (10 - 5) = 0.
                    Assert.InRange(gap - (dark.Count - gap), -1, 1);
                }
            }
        }

        [Fact]
        public void APhotoTakenTurnedIsImportedUpright()
        {
            using (var program = new MacProgram())
            {
                // 200 x 100 pixels, dark left quarter, with the EXIF orientation 6 (the camera turned: shown turned 90 degrees clockwise)
                var bitmap = new SKBitmap(200, 100);
                bitmap.Erase(SKColors.White);
                bitmap.Erase(SKColors.Black, new SKRectI(0, 0, 50, 100));
                var jpeg = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 95).ToArray();
                // An APP1 segment holding the EXIF data, inserted right after the first two bytes
                // of the encoded JPEG.
                var exif = new byte[] { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8, 0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 };
                var photo = Path.Combine(program.Folder, "photo.jpg");
                File.WriteAllBytes(photo, jpeg[..2].Concat(exif).Concat(jpeg[2..]).ToArray());
                var project = Path.Combine(program.Folder, "photo.cwprj");

                program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + photo, "menu File_Import", "file " + project, "menu File_SaveAs");

                // upright: the dark quarter is the top of a portrait image, wider than high, at the work area's top
                var xml = XElement.Parse(MacProgram.ReadProject(project));
                using (var thumbnail = SKBitmap.Decode(Convert.FromBase64String(xml.Element("FileHeaderSection").Element("ThumbnailImage").Value)))
                {
                    var dark = (from x in Enumerable.Range(0, thumbnail.Width) from y in Enumerable.Range(0, thumbnail.Height)
                                where thumbnail.GetPixel(x, y) is var c && c.Alpha > 128 && c.Blue < 80 select (x, y)).ToList();
                    // The dark region must be wider than it is tall, which holds only if the image
                    // was turned upright.
                    Assert.True(dark.Max(p => p.x) - dark.Min(p => p.x) > dark.Max(p => p.y) - dark.Min(p => p.y));
                    // The dark region must start within 5 pixels of the thumbnail's top.
                    Assert.InRange(dark.Min(p => p.y), 0, 5);
                }
            }
        }

        [Fact]
        public void TheExportWarningAndTheProxyErrorsSayWhatIsWrong()
        {
            using (var program = new MacProgram())
            {
                var wide = Path.Combine(program.Folder, "wide.svg");
                // A 400 mm wide SVG, with one square near its left edge and one near its right
                // edge.
                File.WriteAllText(wide, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"400mm\" height=\"100mm\" viewBox=\"0 0 400 100\"><rect x=\"10\" y=\"10\" width=\"50\" height=\"50\"/><rect x=\"330\" y=\"10\" width=\"50\" height=\"50\"/></svg>");

                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "file " + wide, "menu File_Import", "menu File_ExportFCM", "close", "close",
                    "menu Help_Proxy", "click IsManualProxy", "click ButtonOK", "close", "set TextFieldAddress proxy", "set TextFieldPort abc", "click ButtonOK", "close");

                Assert.Contains("\"Patterns outside the cutting area were left out of the data. (N10005)\"", output);
                Assert.Contains("\"Enter the proxy address and port.\"", output);
                Assert.Contains("\"Enter a port number from 0 to 65535.\"", output);
            }
        }

        [Fact]
        public void TracesTheMachinesScanDataOntoTheCanvas()
        {
            using (var program = new MacProgram())
            {
                var project = Path.Combine(program.Folder, "trace.cwprj");

                // Picks mode 3 of the object modes, scans, confirms, and then saves the result.
                var output = program.Run("set textLoginID alice", "set secureTextPassword secret", "click buttonLogin",
                    "pick objectModeCollection 3", "click buttonScan", "click buttonOK", "file " + project, "menu File_SaveAs");

                Assert.DoesNotContain("[error]", output);
                var saved = MacProgram.ReadProject(project);
                // The trace must have produced two pieces, saved as cut lines.
                Assert.Contains("<PieceCount>2</PieceCount>", saved);
                Assert.Contains("<CutDraw>Cut</CutDraw>", saved);
            }
        }
    }
}
