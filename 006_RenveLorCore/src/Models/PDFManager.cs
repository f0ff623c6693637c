/*
 * Asks the user for a PDF save location and writes the file through a caller-supplied delegate,
 * showing an error dialog when that delegate reports failure. The shorter overload defaults the
 * name to the currently open file and exports through IPDFService.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using ScanCanvas;
using TORMENEX.Core.Model;

namespace RenveLor.Core.Models
{
    using Resources = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// PDF出力（保存先の選択と書き込み）
    /// </summary>
    public class PDFManager
    {
        private static PDFManager instance;

        public static PDFManager Instance
        {
            get { return instance ?? (instance = new PDFManager()); }
        }

        public void SelectAndSaveFile(IManager manager, PDFExportMode mode)
        {
            SelectAndSaveFile(FileStateManager.Instance.CurrentFileNameWithoutExtension,
                path => Mvx.Resolve<IPDFService>().ExportToPDF(path, manager, mode));
        }

        /// <summary>
        /// 保存先を選んで、saveでPDFを書き込みます。失敗したらエラーを表示します。
        /// </summary>
        public void SelectAndSaveFile(string fileName, Func<string, ReturnValue> save)
        {
            var path = Mvx.Resolve<IFileDialogService>().ShowSaveFileDialog(
                new SelectableFile(SelectableFileSetMode.Individual, new List<FileType> { FileType.Pdf }),
                Resources.FILE_MENU_EXPORT_PDF, Resources.FILE_MENU_EXPORT_PDF, fileName);
            // A null or empty result from the dialog skips saving and shows no error.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // The ReturnValue from save is tested as a bool; false shows the error.
            if (!save(path))
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E00005);
            }
        }
    }
}
