using System;
using System.Collections.Generic;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// ファイルダイアログサービス
    /// </summary>
    public interface IFileDialogService
    {
        /// <summary>
        /// ファイル選択ダイアログを表示し、ユーザーが選択したファイルのパスを返します。<br/>
        /// </summary>
        /// <param name="selectableFile">ファイルの選択の仕方</param>
        /// <param name="allowMultiSelection">複数選択するかどうか</param>
        /// <returns>選択されたファイルのパスを保持したリスト</returns>
        /// <param name="filterName">ダイアログが出力するファイルの種類</param>
        /// <param name="dialogtitle">ダイアログの上段に表示するタイトル</param>
        List<string> ShowSelectFileDialog(SelectableFile selectableFile, bool allowMultiSelection, string filterName,string dialogtitle);

        /// <summary>
        /// ファイル保存ダイアログを表示し、ユーザーが選択したファイルのパスを返します。<br/>
        /// </summary>
        /// <param name="selectableFile">選択出来るファイルの種類</param>
        /// <param name="filterName">ダイアログが出力するファイルの種類</param>
        /// <param name="dialogtitle">ダイアログの上段に表示するタイトル</param>
        /// <param name="defaultFileName">指定したファイル名を表示させたい時に使う</param>
        /// <returns>選択されたファイルのパス</returns>
        string ShowSaveFileDialog(SelectableFile selectableFile, string filterName, string dialogtitle, string defaultFileName = null);

        /// <summary>
        /// フォルダ選択ダイアログを表示し、ユーザーが選択したフォルダのパスを返します。<br/>
        /// </summary>
        /// <returns>選択されたパス</returns>
        /// <param name="defaultFolder">defaultで開くフォルダの指定</param>
        /// <param name="dialogtitle">ダイアログの上段に表示するタイトル</param>
        string ShowFolderBrowserDialog(string defaultFolder, string dialogtitle);

        /// <summary>
        /// ファイル選択ダイアログを表示とファイルを開く動作を一度に行う。
        /// </summary>
        /// <param name="selectableFile"></param>
        /// <param name="allowMultiSelection"></param>
        /// <param name="filterName"></param>
        /// <param name="dialogtitle"></param>
        /// <param name="afterSelect"></param>
        void ShowSelectFileDialogAndDoForTheFile(SelectableFile selectableFile, bool allowMultiSelection, string filterName, string dialogtitle, Action<List<string>> afterSelect);
    }
}
