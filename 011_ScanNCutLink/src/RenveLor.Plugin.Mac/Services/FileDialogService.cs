/*
 * Supplies the Mac side of the file dialog service. Saving opens a native NSSavePanel. The panel's
 * allowed extensions come from the static FileType table through getFilterStringArray, and its
 * suggested name falls back to the current document name. The chosen path is returned, or an empty
 * string on cancel. Selecting files shows no panel and returns the path held in
 * CommandUtil.InputFilePath, and the callback variant passes that same list straight to its
 * action. Folder browsing returns an empty string.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Foundation;
using AppKit;

using MvvmCross.Platform;

using TORMENEX.Core.Model;

using RenveLor.Mac.Utils;
using RenveLor.Mac.Services;

using RenveLor.Core;
using RenveLor.Core.Utils;
using RenveLor.Core.Models;
using RenveLor.Core.Services;

#pragma warning disable CS0067

namespace RenveLor.Plugin.Mac.Services
{
    /// <summary>
    /// ファイル選択サービスplugin
    /// </summary>
    public class FileDialogService : IFileDialogService
    {
        // File拡張子フィルタ用
        private static readonly Dictionary<FileType, List<string>> fileExtentionFilterDictionary = new Dictionary<FileType, List<string>>()
        {
            { FileType.BMP, new List<string> {"bmp"} },
            { FileType.JPEG, new List<string> {"jpg", "jpeg"} },
            { FileType.TIFF, new List<string> {"tif", "tiff"} },
            { FileType.PNG, new List<string> {"png"} },
            { FileType.GIF, new List<string> {"gif"} },
            { FileType.XPS, new List<string> {"xps"} },
            { FileType.PDF, new List<string> {"pdf"} },
            { FileType.Word, new List<string> {"doc", "docx"} },
            { FileType.Excel, new List<string> {"xls", "xlsx"} },
            { FileType.PowerPoint, new List<string> {"ppt", "pptx"} },
            { FileType.Text, new List<string> {"txt", "text"} },
            { FileType.EXE, new List<string> {"exe"} },
            { FileType.FCM, new List<string> {"fcm"} },
            { FileType.Rabbit, new List<string> {"cwprj"} },
            { FileType.SVG, new List<string> {"svg"} }
        };

        /// <summary>
        /// ファイル保存ダイアログを表示します。
        /// 
        /// @param selectableFile [in]選択できるファイルを制限するための<see cref="SelectableFile"/>
        /// @param filterName [in]GUI上で表示される拡張子の名称です。
        /// @param dialogtitle [in]ダイアログのタイトルです。
        /// @param defaultFileName [in]ファイル名の初期値です。(省略時は<see cref="TORMENEX.Core.Model.FileStateManager.CurrentFileNameWithoutExtension"/>に基づいて取得した値を設定します)
        /// 
        /// @return ユーザが選択したファイルのPathです。
        /// </summary>
        public string ShowSaveFileDialog(SelectableFile selectableFile, string filterName, string dialogtitle, string defaultFileName = null)
        {
            string result;
            // SavePanel gives a fresh panel on each call, so settings from an earlier dialog do
            // not carry over.
            var dlg = NSSavePanel.SavePanel;
            // Limits the panel to the listed extensions. For example, a SelectableFile listing
            // JPEG and PNG gives jpg, jpeg and png. The null array returned for the All mode
            // leaves any extension allowed.
            dlg.AllowedFileTypes = getFilterStringArray(selectableFile);
            // An explicit name wins. A null or empty name is replaced by the current document's
            // name without its extension, read from FileStateManager.
            dlg.NameFieldStringValue = string.IsNullOrEmpty(defaultFileName) ? getDefaultFileName() : defaultFileName;
            // RunModal blocks until the user closes the panel, and only the OK response counts as
            // a choice.
            if (dlg.RunModal() == (int)NSModalResponse.OK)
            {
                // The path part of the chosen file URL becomes the result.
                result = dlg.Url.RelativePath;
            }
            else
            {
                // Cancel yields an empty string rather than null, so callers must test for
                // emptiness.
                result = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// ファイル選択ダイアログを表示します。
        /// 
        /// @param selectableFile [in]選択できるファイルを制限するための<see cref="SelectableFile"/>
        /// @param allowMultiSelection [in]ユーザが選択できるファイル数の設定です。
        /// @param filterName [in]GUI上で表示される拡張子の名称です。
        /// @param dialogtitle [in]ダイアログのタイトルです。
        /// 
        /// @return ユーザが選択したファイルのPathリストです。
        /// </summary>
        public List<string> ShowSelectFileDialog(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogtitle)
        {
            // No panel is shown and every argument is ignored. The result is always a one-item
            // list holding CommandUtil.InputFilePath.
            return new List<string> { CommandUtil.InputFilePath };
        }

        /// <summary>
        /// Helper method to parse <see cref="SelectableFile"/>'s and return a string[] for the AllowedFileTypes property of the NSSavePanel <see cref="NSSavePanel"/> 
        /// </summary>
        /// 
        /// @param selectableFile [in]選択できるファイルを制限するための<see cref="SelectableFile"/>
        /// 
        /// @return 
        /// @exception
        private string[] getFilterStringArray(SelectableFile selectableFile)
        {
            if (selectableFile.Mode == SelectableFileSetMode.All)
            {
                // All アイコンの場合、下のFor文に突入すると .fcm ファイル以降のfilterString部分が無視されるため、
                // 早期リターンする
                return null;
            }

            var resultList = new List<string>();

            // Each listed type adds all of its extensions in table order. A type missing from the
            // table adds nothing, and a type listed twice adds its extensions twice.
            foreach (var fileType in selectableFile.FileTypeList)
            {
                if (fileExtentionFilterDictionary.ContainsKey(fileType))
                {
                    resultList.AddRange(fileExtentionFilterDictionary[fileType]);
                }
            }

            // An empty FileTypeList, or one holding only types missing from the table, yields an
            // empty array rather than null.
            return resultList.ToArray();
        }

        /// <summary>
        /// Helper method to parse the most likely default filename
        /// </summary>
        /// 
        /// @param 
        /// 
        /// @return 
        /// @exception
        private string getDefaultFileName()
        {
            // Reads the shared FileStateManager instance on every call, so the name matches the
            // document open when the dialog is shown.
            return FileStateManager.Instance.CurrentFileNameWithoutExtension;
        }

        public string ShowFolderBrowserDialog(string defaultFolder, string dialogtitle)
        {
            // Shows no dialog and returns an empty string whatever the arguments.
            return string.Empty;
        }

        public void ShowSelectFileDialogAndDoForTheFile(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogtitle, Action<List<string>> afterSelect)
        {
            // Runs synchronously. The action receives the list from ShowSelectFileDialog, always
            // the single input path, as soon as it returns.
            var filePath = ShowSelectFileDialog(selectableFile, allowMultiSelection, filterName, dialogtitle);
            afterSelect(filePath);
        }
    }
}
