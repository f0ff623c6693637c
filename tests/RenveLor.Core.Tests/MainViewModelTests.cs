using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Tests;
using TORMENEX.Core.Model;
using Xunit;
using static ScanCanvas.Figure.LineProperty;

namespace RenveLor.Core.Tests
{
    public class MainViewModelTests : System.IDisposable
    {
        // FcmxManager saves the recent files in the background: let those saves land before the next test registers its own settings folder
        public void Dispose() => Thread.Sleep(500);

        /// <summary>
        /// Each test gets its own settings folder and main view model. The save and the select
        /// dialogs both answer with the same path, so Open reads back exactly the file that Save
        /// wrote.
        /// </summary>
        private MainViewModel StartWithFile(out string path)
        {
            var folder = CoreHost.NewFolder();
            var main = CoreHost.StartMain(folder);
            path = Path.Combine(folder, "design.fcmx");
            Recorder.Get(CoreHost.FileDialog).Returns["ShowSaveFileDialog"] = path;
            Recorder.Get(CoreHost.FileDialog).Returns["ShowSelectFileDialog"] = new List<string> { path };
            return main;
        }

        [Fact]
        public void NewSaveAndOpenAnFcmxThroughTheFileMenu()
        {
            var main = StartWithFile(out var path);

            main.NewCommand.Execute();
            EngineHost.AddRect(main.Manager, 0, 0, 1000, 500);
            main.SaveCommand.Execute();
            // The second New empties the canvas, so the single shape found after Open can only
            // have come from the saved file.
            main.NewCommand.Execute();
            Assert.Empty(main.Manager.GetAllObjects<IFreeForm>());
            main.OpenFileCommand.Execute();

            var shape = Assert.Single(main.Manager.GetAllObjects<IFreeForm>());
            // Compared to 3 decimal places: the 1000 wide rectangle keeps its width through the
            // save and the open.
            Assert.Equal(1000, shape.Figure.Figures.Bounds.Width, 3);
            Assert.Equal(path, FileStateManager.Instance.CurrentFilePath);
            Assert.Contains(path, ApplicationSettingManager.Instance.Setting.RecentFiles);
        }

        [Fact]
        public void OpeningAFileWithPerforatingLinesIsRefusedWhilePerforatingIsNotActivated()
        {
            var main = StartWithFile(out var path);
            main.NewCommand.Execute();
            EngineHost.AddRect(main.Manager, 0, 0, 1000, 500).LineProp.CutDraw = CutDrawType.Perforating;
            main.SaveCommand.Execute();

            // There is no New before this Open, so the empty canvas and the new-file state show
            // that the refused open cleared both.
            main.OpenFileCommand.Execute();

            Assert.Empty(main.Manager.GetAllObjects<IFreeForm>());
            Assert.Equal(ErrorCode.E95001, Recorder.Get(CoreHost.MessageDialog).Last<ErrorCode>("ShowError"));
            Assert.True(FileStateManager.Instance.IsNewCreate);
        }

        [Fact]
        public void AnUnreadableStickerImageAndEachFcmExportErrorSayWhatWentWrong()
        {
            var main = StartWithFile(out var path);
            var messages = Recorder.Get(CoreHost.MessageDialog);
            var images = Recorder.Of<IImageTraceService>();
            // ReadImageByteData answers null, as for an image the platform cannot read. The
            // recorder is registered as the singleton so that the import asks it.
            Recorder.Get(images).Returns["ReadImageByteData"] = null;
            MvvmCross.Platform.Mvx.IoCProvider.RegisterSingleton(images);

            // the Sticker dialog's Add image, with an image file the platform cannot read
            ImportManager.Instance.SelectAndLoadImage(main.Manager);
            Assert.Equal(ErrorCode.E12002, messages.Last<ErrorCode>("ShowError"));

            // the engine's export errors in the order of FCMExportReturn's comment, then E02_INVALID_CANVAS_SIZE and Unknown
            var shown = System.Enum.GetValues<FcmExportReturnValue.ErrorCode>().Distinct().Skip(1).Select(code =>
            {
                FcmManager.Instance.ShowToFCMErrors(new FcmExportReturnValue(code));
                return messages.Last<MessageData>("Show").Message;
            }).ToList();
            Assert.Equal("Could not save the cutting data file. (E10001)", shown[0]);
            // Each message ends in "(Exxxxx)", so the 6 characters before the closing parenthesis
            // are the code: "... file. (E10001)" gives "E10001".
            Assert.Equal(new[] { "E10001", "E10002", "E10003", "E10004", "E95003", "E10005", "E10005", "E10005" }, shown.Select(m => m.Substring(m.Length - 7, 6)));
        }
    }
}
