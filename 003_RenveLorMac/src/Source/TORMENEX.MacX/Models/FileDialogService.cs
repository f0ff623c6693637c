/*
 * Shows the AppKit open, save and folder panels modally and turns the user's choice into paths.
 * Selectable files are restricted by extension through fileExtMap. A cancelled panel yields an
 * empty list or empty string rather than null.
 */
using System;
using RenveLor.Core.Services;
using AppKit;
using RenveLor.Resources;
using RenveLor.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Base;
using TORMENEX.Core.Model;

namespace RenveLor.Mac.Services
{
    public partial class FileDialogService : IFileDialogService
    {

        /// <summary>
        /// Extensions per file type, written without the leading dot as panel file type filters
        /// take them. A type can map to several spellings, such as jpg and jpeg.
        /// </summary>
        static Dictionary<FileType, string[]> fileExtMap = new Dictionary<FileType, string[]>
        {
            { FileType.Bmp,  new string[]{"bmp"} },
            { FileType.Jpeg, new string[]{ "jpg", "jpeg" } },
            { FileType.Tiff, new string[]{ "tif", "tiff" } },
            { FileType.Png,  new string[]{ "png" } },
            { FileType.Gif,  new string[]{ "gif" } },
            { FileType.Xps,  new string[]{ "xps" } },
            { FileType.Pdf,  new string[]{ "pdf" } },
            { FileType.MsOffice, new string[]{ "doc", "docx"} },
            { FileType.MsExcel, new string[]{ "xls", "xlsx"} },
            { FileType.MsPowerPoint, new string[]{ "ppt", "pptx"} },
			{ FileType.Text, new string[]{ "txt", "text"} },
            { FileType.Exe, new string[]{ "exe" } },
            { FileType.ArtisanCut, new string[]{ "fcm" } },
            { FileType.CanvasWorkspace, new string[]{ "cwprj" } },
            { FileType.Svg, new string[]{ "svg" } },
            { FileType.Dxf, new string[]{ "dxf" } },
        };

        public FileDialogService()
        {
        }

        public List<string> ShowSelectFileDialog(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogtitle)
        {
			var panel = NSOpenPanel.OpenPanel;
            panel.CanChooseFiles = true;
            panel.AllowsMultipleSelection = allowMultiSelection;
            panel.CanChooseDirectories = false;
            panel.AllowedFileTypes = getFilter(selectableFile);
            // 1 is the OK response; cancel falls through to an empty list.
            if(panel.RunModal() == 1)
            {
                return panel.Urls.Select((url) => url.Path).ToList();
            }
            return new List<string>();
        }

		public string ShowSaveFileDialog(SelectableFile selectableFile,string filterName,string dialogtitle,string defaultFileName = null)
        {
            var panel = NSSavePanel.SavePanel;
            panel.AllowedFileTypes = getFilter(selectableFile);
            // A null or empty name is replaced by the current document's name without extension
            // from FileStateManager.
            panel.NameFieldStringValue = string.IsNullOrEmpty(defaultFileName) ? getDefaultFileName() : defaultFileName;

            if (panel.RunModal() == 1)
            {
                return panel.Url.RelativePath;
            }
            return string.Empty;
        }

		public string ShowFolderBrowserDialog(string defaultFolder,string dialogtitle)
        {
            var panel = NSOpenPanel.OpenPanel;
            panel.CanChooseDirectories = true;
            panel.CanChooseFiles = false;
            if (!string.IsNullOrEmpty(defaultFolder))
            {
                // The true flag marks the path as a directory URL for the panel's starting folder.
                panel.DirectoryUrl = new Foundation.NSUrl(defaultFolder, true);
            }
            panel.Prompt = Resources.Strings.Resources.BUTTON_TITLE_CHOOSE;
            if (panel.RunModal() == 1)
            {
                // Only the first selected URL is returned.
                return panel.Urls.First().Path;
            }
            return string.Empty;
        }

        string[] getFilter(SelectableFile selectableFile)
        {
            // All mode returns null, which leaves the panel without a filter. Otherwise, types
            // missing from fileExtMap are dropped, so Jpeg and Png give jpg, jpeg and png.
            if (selectableFile.Mode == SelectableFileSetMode.All)
            {
                return null;
            }
            return selectableFile.FileTypeList.Where(fileExtMap.ContainsKey).SelectMany(type => fileExtMap[type]).ToArray();
        }

        string getDefaultFileName()
        {
            return FileStateManager.Instance.CurrentFileNameWithoutExtension;
        }

        public void ShowSelectFileDialogAndDoForTheFile(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogtitle, Action<List<string>> afterSelect)
        {
            // The panel runs modally on the caller's thread. afterSelect runs later on the main
            // thread after a 300 ms delay, and also runs with an empty list on cancel. This method
            // returns before afterSelect runs.
            var list = this.ShowSelectFileDialog(selectableFile, allowMultiSelection, filterName, dialogtitle);
            Task.Run(async () => {
                await Task.Delay(300);
                await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(() => {
                    afterSelect(list);
                });
            });
        }
    }
}
