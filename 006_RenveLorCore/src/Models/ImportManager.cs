/*
 * Brings SVG, DXF and image files into a canvas. The select methods open a single-choice file
 * dialog through selectFile and treat a null path as cancel. ImportFile chooses the loader by file
 * type. ImportSvg also serves the SVG content downloaded by FcmManager. Failures are reported with
 * a message dialog rather than returned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.Figure;

namespace RenveLor.Core.Models
{
    using Resources = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// SVG、DXF、画像ファイルをキャンバスに読み込みます
    /// </summary>
    public class ImportManager
    {
        /// <summary>
        /// Created on first access to Instance and then reused.
        /// </summary>
        private static ImportManager instance;

        public static ImportManager Instance
        {
            get { return instance ?? (instance = new ImportManager()); }
        }

        public void SelectAndLoadFile(IManager manager)
        {
            var path = selectFile(new List<FileType> { FileType.Svg, FileType.Dxf, FileType.Jpeg, FileType.Png, FileType.Gif, FileType.Bmp }, Resources.FILE_MENU_IMPORT);
            // A null path means the dialog was cancelled, and nothing is imported.
            if (path != null)
            {
                ImportFile(manager, path);
            }
        }

        public void SelectAndLoadImage(IManager manager)
        {
            var path = selectFile(new List<FileType> { FileType.Jpeg, FileType.Png, FileType.Gif, FileType.Bmp }, Resources.LABEL_SELECT_EXT_IMAGE);
            // AddImageElement returning null is treated as a failure and reported as E12002.
            if (path != null && manager.AddImageElement(path, ScanCanvas.Geometry.UnitConverter.Unit.sc) == null)
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E12002);
            }
        }

        /// <summary>
        /// ファイルの種類に応じてキャンバスに追加します
        /// </summary>
        public void ImportFile(IManager manager, string path)
        {
            var fileService = Mvx.Resolve<IFileService>();
            // The checks run in order: the file service's SVG test, then a case-insensitive ".dxf"
            // extension, then the image test; any other file gets E11008.
            if (fileService.IsSvgFile(path))
            {
                ImportSvg(manager, fileService.ReadAllText(path));
            }
            else if (Path.GetExtension(path).ToLower() == ".dxf")
            {
                // The callback lets the DXF builder open the DXF settings dialog.
                var result = FreeFormBuilder.BuildFromDxf(manager, fileService.ReadAllText(path), () => Mvx.Resolve<IBaseDialogService>().ShowDxfSettingDialog());
                manager.AddSVGToCanvasWorkarea(result.FreeForms);
            }
            else if (fileService.IsImageFile(path))
            {
                if (manager.AddImageElement(path, ScanCanvas.Geometry.UnitConverter.Unit.sc) == null)
                {
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E12002);
                }
            }
            else
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E11008);
            }
        }

        public void ImportSvg(IManager manager, string svg)
        {
            var result = FreeFormBuilder.BuildFromSvg(manager, svg);
            // An SVG that yields no shapes is reported as E11008 and nothing is added to the
            // canvas.
            if (result.FreeForms.Length == 0)
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E11008);
                return;
            }
            manager.AddSVGToCanvasWorkarea(result.FreeForms);
        }

        private string selectFile(List<FileType> fileTypes, string title)
        {
            var paths = Mvx.Resolve<IFileDialogService>().ShowSelectFileDialog(new SelectableFile(SelectableFileSetMode.Individual, fileTypes), false, title, title);
            // A null result from the dialog and an empty list both give null.
            return paths?.FirstOrDefault();
        }
    }
}
