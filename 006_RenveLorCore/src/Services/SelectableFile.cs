/*
 * Couples a selection mode with the file types it handles; both are fixed once the constructor
 * sets them.
 */
using System.Collections.Generic;
using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 選択可能なファイルを表すオブジェクト
    /// </summary>
    public class SelectableFile
    {
        /// <summary>
        /// 機能・動作の種類
        /// </summary>
        public SelectableFileSetMode Mode { get; private set; }

        /// <summary>
        /// 扱う拡張子リスト
        /// </summary>
        public List<FileType> FileTypeList { get; private set; }

        /// <summary>
        /// fileTypeList defaults to null and is stored as given, so FileTypeList may be null rather
        /// than empty.
        /// </summary>
        public SelectableFile(SelectableFileSetMode mode,
                                List<FileType> fileTypeList = null)
        {
            Mode = mode;
            FileTypeList = fileTypeList;
        }
    }

}
