/*
 * Implements the file dialog service for WPF. Save and folder dialogs are shown modally over the
 * currently active window, while file selection returns the path held in CommandUtil.InputFilePath
 * without showing any dialog. Save dialogs build their filter from a SelectableFile through a
 * static table that maps each FileType to its extension patterns. When no default name is given,
 * they fall back to the current document's name. The folder dialog comes from Windows Forms, so
 * the WPF owner's handle is wrapped in a small IWin32Window adapter, and both dialogs return an
 * empty string when the user cancels.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace RenveLor.Plugin.Wpf.Services
{
    public class FileDialogService : IFileDialogService
    {

        char[] delimiters = new[] { '-', ' ' };

        /// <summary>
        /// Each value is a semicolon-terminated pattern list, so the values for several types can
        /// be appended one after another into a single pattern list.
        /// </summary>
        private static Dictionary<FileType, string> fileExtentionFilterDictionary = new Dictionary<FileType, string>()
        {
            { FileType.Bitmap, "*.bmp;" },
            { FileType.JPEG,   "*.jpg;*.jpeg;" },
            { FileType.TIFF,   "*.tif;*.tiff;" },
            { FileType.Png,    "*.png;" },
            { FileType.GIF,    "*.gif;" },
            { FileType.XPS,    "*.xps;" },
            { FileType.PDF,    "*.pdf;" },
            { FileType.Word,   "*.doc;*.docx;" },
            { FileType.Excel,  "*.xls;*.xlsx;" },
            { FileType.Power_Point,  "*.ppt;*.pptx;" },
            { FileType.Text,   "*.txt;*.text;" },
            { FileType.Exe,    "*.exe;" },
            { FileType.Fcm,    "*.fcm;" },
            { FileType.Cwprj,  "*.cwprj;" },
            { FileType.Svg,    "*.svg;" }
        };

        /// <summary>
        /// Every argument is ignored, and the result is a one-element list holding the path in
        /// CommandUtil.InputFilePath.
        /// </summary>
        public List<string> ShowSelectFileDialog(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogTitle)
        {
            List<string> result = new List<string>() { CommandUtil.InputFilePath };

            return result;
        }

        public string ShowSaveFileDialog(SelectableFile selectableFile, string filterName, string dialogTitle, string defaultFileName = null)
        {
            var dialog = new SaveFileDialog();
            dialog.Filter = GetFilter(selectableFile, filterName);
            dialog.Title = dialogTitle;
            // A null or empty default name falls back to the current document's file name without
            // its extension.
            dialog.FileName = string.IsNullOrEmpty(defaultFileName) ? getDefaultFileName() : defaultFileName;

            // SingleOrDefault gives null when no window is active and throws if more than one
            // window reports being active.
            var owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);

            // ShowDialog returns a nullable bool, so comparing it with true treats both cancel and
            // null as no file chosen.
            if (dialog.ShowDialog(owner) == true)
            {
                return dialog.FileName;
            }

            return string.Empty;
        }

        public string ShowFolderBrowserDialog(string defaultFolder, string dialogTitle)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = defaultFolder;
            dialog.Description = dialogTitle;

            var owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            // WindowInteropHelper exposes the native handle of the WPF window so the Windows Forms
            // dialog can be parented to it.
            var hWnd = new WindowInteropHelper(owner).Handle;
            var oldWindow = new OldWindow(hWnd);

            if (dialog.ShowDialog(oldWindow) == System.Windows.Forms.DialogResult.OK)
            {
                return dialog.SelectedPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a filter of the form name|patterns. For example, Bitmap and JPEG with the name
        /// Images give "Images|*.bmp;*.jpg;*.jpeg;". Unlimited mode gives "name|*.*". Types missing
        /// from the table are skipped, so a list of only unknown types yields "name|".
        /// </summary>
        private string GetFilter(SelectableFile selectableFile, string filterName)
        {
            // Filterに入るのは「ファイルタイプ(文字表記) | ファイルの拡張子リスト（*.bmp;*.jpgなど）」
            var extentionBuffer = new StringBuilder();

            if (selectableFile.Mode == SelectableFileSetMode.Unlimited)
            {
                extentionBuffer.Append("*.*");
            }
            else
            {
                foreach (var fileType in selectableFile.FileTypeList)
                {
                    if (fileExtentionFilterDictionary.ContainsKey(fileType))
                    {
                        extentionBuffer.Append(fileExtentionFilterDictionary[fileType]);
                    }
                }
            }

            return $"{filterName}|{extentionBuffer.ToString()}";
        }

        /// <summary>
        /// デフォルトのファイル名を取得します
        /// </summary>
        /// <returns></returns>
        private string getDefaultFileName()
        {
            // The current document's name is read from the shared FileStateManager singleton.
            TORMENEX.Core.Model.FileStateManager instance = TORMENEX.Core.Model.FileStateManager.Instance;
            return instance.CurrentFileNameWithoutExtension;
        }

        /// <summary>
        /// The selection result is passed straight to the callback, synchronously and on the
        /// calling thread.
        /// </summary>
        public void ShowSelectFileDialogAndDoForTheFile(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogtitle, Action<List<string>> afterSelect)
        {
            var seletedFolders = ShowSelectFileDialog(selectableFile, allowMultiSelection, filterName, dialogtitle);
            afterSelect(seletedFolders);
        }

        /// <summary>
        /// Adapter that lets a raw window handle be passed as the owner of a Windows Forms dialog.
        /// </summary>
        private class OldWindow : System.Windows.Forms.IWin32Window
        {
            IntPtr _handle;
            public OldWindow(IntPtr handle)
            {
                _handle = handle;
            }

            #region IWin32Window メンバ

            /// <summary>
            /// The member is implemented explicitly, so the handle is reachable only through the
            /// IWin32Window interface.
            /// </summary>
            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }

            #endregion

        }


    }

}
