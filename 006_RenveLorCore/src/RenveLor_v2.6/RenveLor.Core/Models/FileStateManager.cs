/*
 * Keeps one shared record of whether the current scene is a fresh document, which file path it was
 * loaded from, and whether it has unsaved edits. SetManager links it to a scene manager, so that
 * history changes mark the scene as edited, and adds a close check to the application.
 * SetFileState records a new, opened or saved state, clears the edited flag and raises
 * FileStateUpdated. Close removes both hooks again.
 */
using TORMENEX.Core.Model;
using RenveLor.Resources.Strings;
using ScanCanvas;
using ScanCanvas.Structures;
using System;
using System.IO;

namespace RenveLor.Core.Models
{
    //ファイル操作の際の状態保持
    //  新規作成から何か描かれているか
    //  ファイルを開いているならそのパスは何か
    //  描かれたものが保存されているか
    //は管理され、ファイルを閉じるときにconfirmのダイアログを出すなど統一的な記述になっている
    public class FileStateManager
    {
        /// <summary>
        /// シングルトンのインスタンス。
        /// </summary>
        static FileStateManager instance;

        /// <summary>
        /// シングルトンのインスタンスを返します。
        /// </summary>
        public static FileStateManager Instance => instance ?? (instance = new FileStateManager());

        /// <summary>
        /// 現在開いているファイルのパスを取得します。
        /// </summary>
        public string CurrentFilePath { get; private set; }

        /// <summary>
        /// 現在開いているファイルの名前を取得します。(拡張子付き)
        /// </summary>
        public string CurrentFileName => CurrentFilePath != null ? Path.GetFileName(CurrentFilePath) : NewFileName;

        /// <summary>
        /// 現在開いているファイルの名前を取得します。(拡張子なし)
        /// </summary>
        public string CurrentFileNameWithoutExtension => Path.GetFileNameWithoutExtension(CurrentFileName);

        /// <summary>
        /// コンストラクタです。シングルトンとして設計されています。
        /// </summary>
        FileStateManager()
        {
        }

        /// <summary>
        /// 新規ファイル名を取得します。
        /// </summary>
        public static string NewFileName => Resources.TITLE_NEW_FILE;

        /// <summary>
        /// シーンが新規作成かどうかを取得します。
        /// </summary>
        public bool IsNewCreate { get; private set; }

        /// <summary>
        /// シーンが変更されているかどうかを取得します。
        /// </summary>
        public bool IsEdited { get; private set; }

        public IManager Manager { get; private set; }

        /// <summary>
        /// Must run before any close check, because CanCloseFile reads Manager. Close should later
        /// be called while the same manager is still set, so that the same handlers are removed.
        /// </summary>
        public void SetManager(IManager manager)
        {
            Manager = manager;
            Manager.HistoryManager.Changed += HistoryManager_Changed;
            ApplicationManager.Instance.CanCloseFunction += CanCloseFile;
        }

        void HistoryManager_Changed(object sender, HistoryChangedEventArgs e)
        {
            // Only a non-empty history sets the flag. An empty history leaves IsEdited as it is,
            // so SetFileState is the only place that clears it.
            if ((sender as ScanCanvas.History.HistoryManager).IsEmpty == false)
            {
                IsEdited = true;
            }
        }

        /// <summary>
        /// シーンが新規作成かどうか、もし異なる場合にファイルパスをセットして現在のファイルを上書きで読み込んでいる状態にします。
        /// </summary>
        /// <param name="isNewCreate"></param>
        /// <param name="loadedFilePath"></param>
        public void SetFileState(bool isNewCreate, string loadedFilePath = null)
        {
            IsNewCreate = isNewCreate;
            // A freshly loaded or saved scene starts unedited, and later history changes set the
            // flag again.
            IsEdited = false;
            CurrentFilePath = loadedFilePath;

            FileStateUpdated?.Invoke();
        }

        public event Action FileStateUpdated;

        /// <summary>
        /// With no unsaved edits this returns true at once. Otherwise the dialog's first callback
        /// tries to save, and closing is allowed only if the save reports success. The second
        /// callback allows closing without saving. If neither callback runs before the method
        /// returns, false is returned and the close is blocked.
        /// </summary>
        bool CanCloseFile()
        {
            bool canClose = IsEdited == false;

            if (canClose == false)
            {

                FcmxManager.Instance.ShowConfirmationDialogIfNeeded(() =>
                {
                    if (IsNewCreate)
                    {
                        // A new scene has no path yet, so the user has to choose where to save it.
                        canClose = FcmxManager.Instance.SelectAndSaveFile(Manager);
                    }
                    else
                    {
                        canClose = FcmxManager.Instance.SaveFile(Manager, CurrentFilePath);
                    }
                }, () => { canClose = true; });
            }

            return canClose;
        }

        public void Close()
        {
            // Detaches the same handlers that SetManager attached.
            Manager.HistoryManager.Changed -= HistoryManager_Changed;
            ApplicationManager.Instance.CanCloseFunction -= CanCloseFile;
        }
    }
}
