/*
 * Writes one .fcm file per mat into a chosen folder and reports, before or after writing, which
 * mats would clash or fail. Every file name is built by getFileName from a shared base name and
 * the mat's name, and the same names key the returned lists and dictionaries. SaveFile gets each
 * mat's bytes from FcmManager.SaveFcmData and hands them to the file service. CheckFile only tests
 * each mat's convertibility without writing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using ScanCanvas.Fcmx;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// マットごとのFCMファイル出力
    /// </summary>
    public class ExportManager
    {
        private static ExportManager instance;

        public static ExportManager Instance
        {
            get { return instance ?? (instance = new ExportManager()); }
        }

        private static string getFileName(MatData mat, string fileName)
        {
            // For base name "design" and a mat named "A" this gives "design_A.fcm"; two mats with
            // the same name produce the same file name.
            return fileName + "_" + mat.Name + ".fcm";
        }

        /// <summary>
        /// 出力先に同名のファイルがあるものを返します
        /// </summary>
        public List<string> CheckExistedFiles(IList<MatData> matDataList, string folder, string fileName)
        {
            var fileService = Mvx.Resolve<IFileService>();
            // Returns bare file names, not full paths, for the mats whose target file already
            // exists in the folder.
            return matDataList.Select(mat => getFileName(mat, fileName))
                .Where(name => fileService.ExistFile(Path.Combine(folder, name))).ToList();
        }

        /// <summary>
        /// マットごとにFCMファイルを出力します。出力できなかったファイル名とエラーを返します。
        /// </summary>
        public Dictionary<string, ErrorCode> SaveFile(IList<MatData> matDataList, string folder, string fileName)
        {
            var errors = new Dictionary<string, ErrorCode>();
            var fileService = Mvx.Resolve<IFileService>();
            foreach (var mat in matDataList)
            {
                var name = getFileName(mat, fileName);
                var ret = FcmManager.Instance.SaveFcmData(mat.Manager);
                // Only the first conversion error is recorded, and the mat is skipped without
                // writing anything.
                if (ret.Errors.Count > 0)
                {
                    errors[name] = CanvasWorkspaceError.GetError(ret.Errors.First());
                    continue;
                }

                var written = fileService.WriteAllByte(Path.Combine(folder, name), ret.Data);
                if (!written)
                {
                    // A failed write with no error code of its own is reported as E00005; mats
                    // with duplicate names share one key, so the later error replaces the earlier
                    // one.
                    errors[name] = written.ErrorCode ?? ErrorCode.E00005;
                }
            }
            return errors;
        }

        /// <summary>
        /// マットごとにFCMにできるか調べます
        /// </summary>
        public Dictionary<string, FcmExportReturnValue> CheckFile(IList<MatData> matDataList)
        {
            // Keyed by mat name, so duplicate mat names make ToDictionary throw ArgumentException.
            return matDataList.ToDictionary(mat => mat.Name, mat => new FcmxFile(mat.Manager).CheckFcm());
        }

        public string GetErrorsByCode(FcmExportReturnValue value)
        {
            return CanvasWorkspaceError.ConcatErrors(value.Errors.Select(CanvasWorkspaceError.GetError));
        }

        public string GetWarningsByCode(FcmExportReturnValue value)
        {
            return CanvasWorkspaceError.ConcatErrors(value.Warnings.Select(CanvasWorkspaceError.GetError));
        }
    }
}
