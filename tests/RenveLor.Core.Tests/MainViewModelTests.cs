using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Tests;
using TORMENEX.Core.Model;
using Xunit;
using static ScanCanvas.Figure.LineProperty;

namespace RenveLor.Core.Tests
{
    public class MainViewModelTests
    {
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
            main.NewCommand.Execute();
            Assert.Empty(main.Manager.GetAllObjects<IFreeForm>());
            main.OpenFileCommand.Execute();

            var shape = Assert.Single(main.Manager.GetAllObjects<IFreeForm>());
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

            main.OpenFileCommand.Execute();

            Assert.Empty(main.Manager.GetAllObjects<IFreeForm>());
            Assert.Equal(ErrorCode.E95001, Recorder.Get(CoreHost.MessageDialog).Last<ErrorCode>("ShowError"));
            Assert.True(FileStateManager.Instance.IsNewCreate);
        }
    }
}
