/*
 * Drives the account information dialog, which shows the signed-in user name and offers logout and
 * cancel footer buttons. Logout records an analytics event. Then, if the application reports it
 * can close, it clears the file state and starts an asynchronous sequence that posts a logout
 * request, deletes all stored settings, hides the wait indicator and closes the main window. If
 * the application can't close, the dialog is just dismissed.
 */
using System;
using System.Collections.Generic;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using RenveLor.Core.Models;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// 認証情報状態Dialog ViewModelクラスです。
    /// </summary>
    public class AuthenticationInformationViewModel : BaseDialogViewModel
    {
        #region Fields

        // 下位Dialog Service
        private IBaseDialogService dialogService;

        // 進捗表示Dialog Service
        private IIndicatorDialogService indicatorDialogService;

        // メッセージ通知Dialog Service
        private IMessageDialogService messageDialogService;

        private IProxyDialogService proxyService;

        //フッター共通ボタンリスト
        private List<DisplayObjects.BaseDialogButton> commonButtonList;

        #endregion

        #region Constractor

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="service">下位Dialog Service</param>
        public AuthenticationInformationViewModel(IBaseDialogService service)
        {
            this.dialogService = service;
            // The button list is built before the other services are resolved, which works because
            // its actions read those fields only when a button is pressed, after construction.
            this.createFooterButtons();
            this.indicatorDialogService = CDI.Resolve<IIndicatorDialogService>();
            this.messageDialogService = CDI.Resolve<IMessageDialogService>();
            this.proxyService = CDI.Resolve<IProxyDialogService>();
        }

        #endregion


        #region private createFooterButtons

        /// <summary>
        /// Footerボタンを生成する
        /// </summary>
        private void createFooterButtons()
        {
            // ボタンリスト
            this.commonButtonList = new List<DisplayObjects.BaseDialogButton>
            {
                // ログアウトボタン
                new DisplayObjects.BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_LOGOUT, () =>
                {
                    this.logoutCanvas();
                }, DisplayObjects.BaseDialogButton.BaseDialogButtonStyleKind.Positive),

                // 	キャンセルボタン
                new DisplayObjects.BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_CANCEL, () =>
                {
                    this.dialogService.Dismiss();
                })
            };
        }


        #endregion

        #region public property

        /// <summary>
        /// フッター共通ボタンリストを取得します。
        /// </summary>
        public override List<DisplayObjects.BaseDialogButton> CommonButtonList
        {
            get
            {
                return this.commonButtonList;
            }
        }


        /// <summary>
        /// Canvasユーザー名を取得します。
        /// </summary>
        public string CanvasUserName
        {
            get
            {
                // A stored user name takes priority; when it is null or empty the one-time ID is
                // shown instead.
                if (!string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.CanvasUser))
                {
                    return ApplicationSettingManager.Instance.Setting.CanvasUser;
                }

                return CanvasAccessUtil.OneTimeCanvasID;
            }
        }
        #endregion

        #region private method

        /// <summary>
        /// ログアウトボタンのハンドラです。
        /// </summary>
        private void logoutCanvas()
        {
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Account, GoogleAnalyticsConsts.GAAction_Signout, string.Empty, 1);
            
            if (TORMENEX.Core.Model.ApplicationManager.Instance.CanClose())
            {
                TORMENEX.Core.Model.FileStateManager.Instance.SetFileState(false, null);

                // Called without awaiting. It runs until its first await that doesn't complete at
                // once and then returns, so the indicator below is shown while the request and
                // cleanup continue, and sendRequest dismisses it later.
                this.sendRequest();
                
                indicatorDialogService.Show(Resources.Strings.Resources.LABEL_WAIT);
            }
            else
            {
                dialogService.Dismiss();
            }
        }

        private async void sendRequest()
        {
            // The logout request is sent only when both the stored user name and the device UUID
            // are non-empty; otherwise execution goes straight to cleanup.
            if (!string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.CanvasUser) &&
                !string.IsNullOrEmpty(DeviceUUIDSettingManager.Instance.Setting.DeviceUUID))
            {
                // The returned error kind and body are not inspected, so cleanup and the window
                // close follow whatever the request's outcome.
                Tuple<HttpErrorKind, string> result = await RenveLor.Core.Utils.HttpClientService.Instance.PostFormContent(RenveLor.Core.Utils.URLUtil.GetLogoutURL(), new Dictionary<string, string>()
                {
                    {RenveLor.Core.Utils.URLUtil.PostParameterDeviceUUID, RenveLor.Core.Models.DeviceUUIDSettingManager.Instance.Setting.DeviceUUID},
                    {RenveLor.Core.Utils.URLUtil.PostParameterUserName, RenveLor.Core.Models.ApplicationSettingManager.Instance.Setting.CanvasUser}
                }, 20);
            }

            // Settings are deleted before the indicator is hidden and the main window is closed,
            // so the window closes only after this deletion finishes.
            await CanvasAccessUtil.DeleteAllSetting();

            indicatorDialogService.Dismiss();
            
            MvvmCross.Platform.Mvx.Resolve<IMainWindowService>().Close();
        }

        #endregion
    }
}
