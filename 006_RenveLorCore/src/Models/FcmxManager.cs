/*
 * Saves the canvas as a work file and opens one, updating the file state and the recent-file list
 * on each success. The select methods open a file dialog and pass the chosen path to SaveFile or
 * LoadFile, which do the actual work. Loading first checks through ApplicationManager that the
 * current work may be closed. After a successful read it rejects files with perforating lines when
 * that feature is not activated and resets the canvas to a blank one. Settings are saved on a
 * background task so the caller does not wait for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using ScanCanvas;
using TORMENEX.Core.Model;
using ScanCanvas.Figure;
using ScanCanvas.UIOperationImplementer;

namespace RenveLor.Core.Models
{
    using Resources = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// 作業ファイル(.fcmx)の保存と読み込み
    /// </summary>
    public class FcmxManager
    {
        /// <summary>
        /// Outcome of a load; Canceled covers both refusing to close the current file and closing
        /// the file dialog.
        /// </summary>
        public enum FileLoadError
        {
            Success,
            Canceled,
            FailedToLoadFile,
            PerforatingNotActivated,
        }

        /// <summary>
        /// Created on first access to Instance and then reused.
        /// </summary>
        private static FcmxManager instance;

        public static FcmxManager Instance
        {
            get { return instance ?? (instance = new FcmxManager()); }
        }

        private static SelectableFile FcmxFile
        {
            // A new filter object is built on every access.
            get { return new SelectableFile(SelectableFileSetMode.Individual, new List<FileType> { FileType.Fcmx }); }
        }

        /// <summary>
        /// 保存先を選んで保存します。キャンセルまたは失敗でfalse。
        /// </summary>
        public bool SelectAndSaveFile(IManager manager)
        {
            // The current file name is suggested as the default.
            var path = Mvx.Resolve<IFileDialogService>().ShowSaveFileDialog(FcmxFile, Resources.FILE_MENU_SAVE_AS, Resources.FILE_MENU_SAVE_AS, FileStateManager.Instance.CurrentFileName);
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            return SaveFile(manager, path);
        }

        public bool SaveFile(IManager manager, string path)
        {
            // On a failed save only the error is shown; the recent list and the file state stay as
            // they were.
            if (!new FcmxImplementer().SaveToFile(manager, path, "", "", "", ""))
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E00006);
                return false;
            }

            // The recent list is updated before the file state is set to the saved path with the
            // flag false.
            AddRecentFile(path);
            FileStateManager.Instance.SetFileState(false, path);
            return true;
        }

        /// <summary>
        /// 編集中のファイルを閉じてよいか確かめてから、開くファイルを選んで読み込みます。
        /// </summary>
        public FileLoadError SelectAndLoadFile(IManager manager)
        {
            // Nothing is opened unless the current work may be closed; refusing counts as
            // Canceled.
            if (!ApplicationManager.Instance.CanClose())
            {
                return FileLoadError.Canceled;
            }

            var paths = Mvx.Resolve<IFileDialogService>().ShowSelectFileDialog(FcmxFile, false, Resources.FILE_MENU_OPEN, Resources.FILE_MENU_OPEN);
            if (paths == null || paths.Count == 0)
            {
                return FileLoadError.Canceled;
            }

            // Only the first path is used; the dialog is opened with multiple selection off.
            return LoadFile(manager, paths.First());
        }

        public FileLoadError LoadFile(IManager manager, string path)
        {
            string label, design, author, copyright;
            if (!new FcmxImplementer().LoadFromFile(manager, path, out label, out design, out author, out copyright))
            {
                // A failed read returns at once without touching the recent list or the file
                // state.
                return FileLoadError.FailedToLoadFile;
            }

            // ミシン目が有効化されていなければ、ミシン目線を含むファイルは開けない
            if (!CanvasAccessUtil.ActivatedPerforating
                && manager.GetAllObjects<IFreeForm>().Any(f => f.LineProp.CutDraw == LineProperty.CutDrawType.Perforating))
            {
                // Replaced with a blank canvas and a file state of true with no path, so the
                // rejected file is neither the current file nor added to the recent list.
                manager.CreateNew("");
                FileStateManager.Instance.SetFileState(true, null);
                return FileLoadError.PerforatingNotActivated;
            }

            AddRecentFile(path);
            FileStateManager.Instance.SetFileState(false, path);
            return FileLoadError.Success;
        }

        /// <summary>
        /// 編集内容を保存するか確認します。保存ならsaveAction、保存しないならdiscardAction、キャンセルなら何もしません。
        /// </summary>
        public void ShowConfirmationDialogIfNeeded(Action saveAction, Action discardAction)
        {
            var data = new MessageData(MessageDialogType.Question, Resources.APP_APPLICATION_NAME, FileStateManager.Instance.CurrentFileName, new List<MessageDialogButton>()
            {
                new MessageDialogButton(Resources.FILE_MENU_SAVE, saveAction, ButtonStyle.Postive),
                new MessageDialogButton(Resources.BUTTON_TITLE_CLOSE, discardAction, ButtonStyle.Normal),
                new MessageDialogButton(Resources.BUTTON_TITLE_CANCEL, () => { }, ButtonStyle.Normal),
            });
            CDI.Resolve<IMessageDialogService>().Show(data);
        }

        private void AddRecentFile(string path)
        {
            var recentFiles = ApplicationSettingManager.Instance.Setting.RecentFiles;
            // The path is added and the list refreshed before the settings are saved.
            recentFiles.Add(path);
            recentFiles.Refresh();
            // Started and not awaited, so this method returns before the settings are written.
            Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync());
        }
    }
}
