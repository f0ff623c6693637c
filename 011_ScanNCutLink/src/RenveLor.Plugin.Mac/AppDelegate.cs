/*
 * Launches the macOS app and drives one command given on the command line, exiting the process
 * with a status code once that command has run. AwakeFromNib registers the service implementations
 * before DidFinishLaunching resolves any of them. DidFinishLaunching parses the command and
 * handles dialog-only, proxy, sign-out and activation cases before any window exists. Every other
 * command is authenticated, then gets a hidden main window, MvvmCross setup and a view-model
 * command. The isFinishLaunching flag and the windows field are the state shared between the
 * launch path and the later AppKit callbacks.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

using TORMENEX.Core.Model;

using static CYROVIA.LogOutput;

using RenveLor.Mac;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views;
using RenveLor.Mac.Services;

using RenveLor.Core;
using RenveLor.Core.Utils;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;

using RenveLor.Resources.Strings;

using RenveLor.Plugin.Mac.Services;
using RenveLor.Plugin.Mac.Views.Windows;

namespace RenveLor.Plugin.Mac
{
    /// <summary>
    /// Exposes the delegate to the Objective-C runtime under the name AppDelegate, so AppKit can
    /// create it by that name.
    /// </summary>
    [Register ("AppDelegate")]
    public class AppDelegate : MvvmCross.Mac.Platform.MvxApplicationDelegate
    {

        /// <summary>
        /// Set at the start of DidFinishLaunching; OpenFile uses it to tell a file handed over
        /// during launch from one handed to an app that is already running.
        /// </summary>
        bool isFinishLaunching;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        public AppDelegate()
        {
        }
        #endregion
        /// <summary>
        /// Holds the main window created in DidFinishLaunching; Setup receives it, and it is hidden
        /// with OrderOut once the app has started.
        /// </summary>
        NSWindow windows = null;
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Registration must come before DidFinishLaunching, because every launch step resolves
            // these services through CDI.
            registerServices();

            showEmptyWindowIfNeeded();
        }

        /// <summary>
        /// Runs the show-and-close workaround only on 10.14 or later, for example 10.14 or 11.0,
        /// and skips it on 10.13.
        /// </summary>
        private void showEmptyWindowIfNeeded()
        {
            var os = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
            if ((os.Major == 10 && os.Minor >= 14) || os.Major > 10)
            {
                // macOS 10.14以降では、起動時にNSWindowを一度開いて閉じないと Command + Q が効かない
                // ウインドウサイズを小さくして、フォーカスを奪わないように表示して閉じる
                var window = new NSWindow();
                // Copies the default frame and sets its width and height to zero, keeping the
                // origin, so the window that is shown is effectively invisible.
                var windowSize = window.Frame;
                windowSize.Width = 0;
                windowSize.Height = 0;
                window.SetFrame(windowSize, false);
                window.IsVisible = true;
                window.Close();
            }
        }

        /// <summary>
        /// Binds each service interface to its platform implementation. IMessageDialogService
        /// starts as the RenveLor.Mac version, and later launch steps register the plugin version
        /// for that same interface.
        /// </summary>
        private void registerServices()
        {
            CDI.RegisterType<IFontService, FontService>();
            CDI.RegisterType<IApplicationEnvironmentService, RenveLor.Plugin.Mac.Services.ApplicationEnvironmentService>();
            CDI.RegisterType<IMessageDialogService, RenveLor.Mac.Services.MessageDialogService>();
            CDI.RegisterType<IGoogleAnalyticsService, RenveLor.Plugin.Mac.Services.GoogleAnalyticsService>();
            CDI.RegisterType<IXmlSerializeService, XmlSerializeService>();
            CDI.RegisterType<IIndicatorDialogService, RenveLor.Plugin.Mac.Services.IndicatorDialogService>();
            CDI.RegisterType<IHttpClientService, RenveLor.Mac.Services.HttpClientService>();
            CDI.RegisterType<IProtectedDataService, ProtectedDataService>();
            CDI.RegisterType<IProxyDialogService, RenveLor.Plugin.Mac.Services.ProxyDialogService>();
            CDI.RegisterType<ILogOutputService, LogOutputService>();
            CDI.RegisterType<ILoginService, RenveLor.Plugin.Mac.Services.LoginService>();
            CDI.RegisterType<IURLService, URLService>();
            CDI.RegisterType<ISupportFunctionService, SupportFunctionService>();
            CDI.RegisterType<IWebViewDialogService, RenveLor.Plugin.Mac.Services.WebViewDialogService>();
            CDI.RegisterType<IImagePathService, ImagePathService>();
        }

        /// <summary>
        /// 起動終了時に呼び出されるメソッドです。
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        public override async void DidFinishLaunching (NSNotification notification)
        {
            // Both handlers are attached first, so failures in every later launch step reach
            // LogUnhandledException.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            
            isFinishLaunching = true;

            // カラーパネルが表示されていたら非表示にする(起動直後にカラーパネルが出ているのは不自然のため)
            if (NSColorPanel.SharedColorPanelExists && NSColorPanel.SharedColorPanel.IsVisible)
            {
                NSColorPanel.SharedColorPanel.Close();
            }

            // なくてもいいが、一応NSApplicationを起動しておく
            NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);

            // When proxy use is disabled, the proxy type is forced to None before authentication
            // makes any network call.
            if (RenveLor.Mac.Utils.CommonUtil.ProxyDisabled)
            {
                ProxySettingManager.Instance.Setting.ProxyType = ProxyMode.None;
            }
            // Runs before command parsing, so a second copy of the app stops before doing any
            // work.
            DeduplicateRunningInstances();
            
            createDeviceUUID();

            MainWindowController mainWindowController;
            MainViewModel MainViewModel;
            // If parsing fails or the command is CutWithError, the raw arguments are joined with
            // no separator and sent as an analytics event, and the process exits with -1.
            if (!CommandUtil.ParseCommand() || CommandUtil.CommandType == CommandType.CutWithError)
            {
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_Common, GoogleAnalyticsConsts.GAAction_Argument, string.Join(string.Empty, CDI.Resolve<IApplicationEnvironmentService>().GetCommandLineArgs()), 1);
                Environment.Exit(-1);
                return;
            }
            // Language and analytics are set up before any of the dialog branches below can run.
            CommandUtil.SetLanguage();
            CommandUtil.SendGoogleAnalytics();
            // Resolved before the re-registration near window creation, so the pre-window dialogs
            // use the implementation from registerServices.
            IMessageDialogService originalMessageService = CDI.Resolve<IMessageDialogService>();
            // Commands that only show a dialog or the proxy settings end the process with 0 and
            // never authenticate.
            if (CommandUtil.CommandType == CommandType.ShowInstructionManual)
            {
                ShowInstructionManualDialog(originalMessageService);
                Environment.Exit(0);
                return;
            }
            else if (CommandUtil.CommandType == CommandType.HideWindowWithError)
            {
                ShowMessageDialog(originalMessageService, CommandUtil.ErrorList);
                Environment.Exit(0);
                return;
            }
            else if (CommandUtil.CommandType == CommandType.Proxy)
            {
                // プロキシ設定を表示してアプリケーションを終了する
                LoginUtil.ShowProxyDialog();
                Environment.Exit(0);
                return;
            }
            else if (CommandUtil.CommandType == CommandType.SignOut)
            {
                // Sign-out needs a stored access code and isWithinLimit returning true; otherwise
                // the plugin dialog shows error N10011 and the exit code is -1.
                if (string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.AccessCode) || !CanvasAccessUtil.isWithinLimit())
                {
                    CDI.RegisterType<IMessageDialogService, RenveLor.Plugin.Mac.Services.MessageDialogService>();
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.N10011);
                    Environment.Exit(-1);
                    return;
                }
            }
            // Every command except ShowAbout and ShowLicense must pass Authenticate; a failure
            // exits with -1.
            if (CommandUtil.CommandType != CommandType.ShowAbout && CommandUtil.CommandType != CommandType.ShowLicense)
            {
                if (!await CanvasAccessUtil.Authenticate())
                {
                    Environment.Exit(-1);
                }
            }
            // Authenticate has nothing to do beyond the successful authentication above, so it
            // exits with 0.
            if (CommandUtil.CommandType == CommandType.Authenticate)
            {
                Environment.Exit(0);
                return;
            }
            else if (CommandUtil.CommandType == CommandType.CheckActivation)
            {
                // CheckActivation reports its result through the exit code: -1 with the activation
                // dialog when not activated, 0 when activated.
                if (!CanvasAccessUtil.ActivatedScanNCutLink)
                {
                    ShowNeedActivationDialog(originalMessageService);
                    Environment.Exit(-1);
                }
                else
                {
                    Environment.Exit(0);
                }
                return;
            }
            else if (CommandUtil.CommandType == CommandType.Open ||
                CommandUtil.CommandType == CommandType.FcmPreview ||
                CommandUtil.CommandType == CommandType.CutWithError)
            {
                // Opening or previewing a file also needs activation; without it, the dialog is
                // shown and the exit code is -1.
                if (!CanvasAccessUtil.ActivatedScanNCutLink)
                {
                    ShowNeedActivationDialog(originalMessageService);
                    Environment.Exit(-1);
                    return;
                }
            }

            // From here on, dialogs resolved through CDI come from the plugin implementation,
            // whose HasError flag sets the exit code of the file commands.
            CDI.RegisterType<IMessageDialogService, RenveLor.Plugin.Mac.Services.MessageDialogService>();

            // ウィンドウの生成
            mainWindowController = new MainWindowController();
            windows = mainWindowController.Window;

            // MvvmCrossの初期化
            var setup = new Setup(this, windows);
            // MvvmCross setup needs the window created just above, so it must follow the
            // controller's construction.
            setup.Initialize();

            // ウィンドウを表示
            var start = Mvx.Resolve<IMvxAppStart>();
            start.Start();

            // The main window is hidden right after start, because each command shows its own
            // dialog instead of the main window.
            windows.OrderOut(null);

            // Finds the view model through the first subview's next responder, which must be a
            // MainViewController; any other layout leaves the cast null.
            MainViewModel = (mainWindowController.Window.ContentView.Subviews[0].NextResponder as RenveLor.Plugin.Mac.Views.MainViewController).ViewModel;

            // Each handled command runs its view-model action synchronously and then exits the
            // process with its own status code.
            switch (CommandUtil.CommandType)
            {
                // アカウント画面

                case CommandType.Signin:
                    // 処理が長いため同期処理で実施する
                    MainViewModel.AccountCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.SignOut:
                    // 処理が長いため同期処理で実施する
                    MainViewModel.SignOutCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.Open:
                case CommandType.FcmPreview:
                case CommandType.CutWithError:
                    // Records the state of the input file as false before the preview opens.
                    FileStateManager.Instance.SetFileState(false, CommandUtil.InputFilePath);
                    var baseDialogService = Mvx.Resolve<IBaseDialogService>() as RenveLor.Plugin.Mac.Services.BaseDialogService;
                    // Posted to the UI context instead of called inline, so the warnings are shown
                    // later and do not hold up the preview dialog call.
                    MainViewModel.Manager.UIContext.BeginInvoke(() =>
                    {
                        ShowMessageDialog(originalMessageService, CommandUtil.WarningList);
                    });
                    // Exit codes: 100 when the preview dialog returns true; otherwise -1 if the
                    // plugin message service recorded an error, else 0.
                    if (baseDialogService.ShowFcmPreviewDialog(MainViewModel))
                    {
                        Environment.Exit(100);
                    }
                    Environment.Exit(RenveLor.Plugin.Mac.Services.MessageDialogService.HasError ? -1 : 0);
                    break;
                case CommandType.ShowLicense:
                    MainViewModel.LicenseCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.ShowAbout:
                    MainViewModel.AboutCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.ShowInstructionManual:
                case CommandType.HideWindowWithError:
                case CommandType.Proxy:
                case CommandType.ProtectCode:
                case CommandType.ShowAppInfo:
                case CommandType.Authenticate:
                case CommandType.CheckActivation:
                // Any other command skips the switch and falls through to the user-defaults writes
                // below.
                default:
                    break;
            }

            // These defaults are written only on a path that has not already exited.
            NSUserDefaults.StandardUserDefaults.SetBool(false, "NSFullScreenMenuItemEverywhere");

            // ツールチップが表示されるまでの待ち時間変更
            NSUserDefaults.StandardUserDefaults.SetInt(10, "NSInitialToolTipDelay");
        }

        /// <summary>
        /// メッセージを表示する
        /// </summary>
        /// <param name="messageDatas"></param>
        private void ShowMessageDialog(IMessageDialogService message, IEnumerable<MessageData> messageDatas)
        {
            // A null or empty list shows nothing. Otherwise one dialog uses the first entry's type
            // and title, with every message on its own line, for example warnings "A" and "B"
            // become the body "A", newline, "B".
            if (messageDatas != null && messageDatas.Any())
            {
                message.Show(new MessageData(messageDatas.First().Type, messageDatas.First().Title, string.Join(Environment.NewLine, messageDatas.Select(msg => msg.Message))));
            }
        }

        // 起動した際の認証ダイアログ
        private void ShowNeedActivationDialog(IMessageDialogService message)
        {
            // The account button dismisses the dialog and opens the account management URL; the OK
            // button, styled as Cancel, has no action.
            message.Show(new MessageData(MessageDialogType.YesNoCancel, RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_ERROR, RenveLor.Resources.Strings.Resources.MESSAGE_BODY_NEED_AUTHENTICATION, new List<MessageDialogButton>() { new MessageDialogButton(RenveLor.Resources.Strings.Resources.TITLE_ACCOUNT, () => { message.Dismiss(); CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetAccountManagementURL()); }, ButtonStyle.OK), new MessageDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_OK, () => { }, ButtonStyle.Cancel) }));
        }

        private void ShowInstructionManualDialog(IMessageDialogService message)
        {
            // The manual button dismisses the dialog and opens the instruction manual URL; OK has
            // no action.
            message.Show(new MessageData(MessageDialogType.Warning, RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_WARN, RenveLor.Resources.Strings.Resources.MESSAGE_BODY_N10011, new List<MessageDialogButton>() { new MessageDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_INST_MANUAL, () => { message.Dismiss(); CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetURLForInstructionManual()); }, ButtonStyle.Cancel), new MessageDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_OK, () => { }, ButtonStyle.OK) }));
        }

        #region Exception Handler

        /// <summary>
        /// ExceptionObject is cast with as, so an exception object that is not an Exception reaches
        /// the logger as null.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogUnhandledException(e.ExceptionObject as Exception);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Logging is moved onto the main thread, because LogUnhandledException also shows a
            // dialog.
            InvokeOnMainThread(() =>
            {
                LogUnhandledException(e.Exception);
            });
            // Marks the task exception as observed, so the runtime does not escalate it further.
            e.SetObserved();
        }

        /// <summary>
        /// Starts an asynchronous fatal log write, then sends analytics and shows an error: N10066
        /// for OutOfMemoryException and N10065 for any other exception.
        /// </summary>
        private void LogUnhandledException(Exception e)
        {
            var analytics = CDI.Resolve<IGoogleAnalyticsService>();
            var messageDialogService = CDI.Resolve<IMessageDialogService>();
            var t = LogOutputUtil.WriteAsync(Event.Fatal, "UnhandledException", e.ToString());
            if (e is OutOfMemoryException)
            {
                analytics.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.N10066.ToString());
                messageDialogService.ShowError(ErrorCode.N10066);
            }
            else
            {
                analytics.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.N10065.ToString());
                messageDialogService.ShowError(ErrorCode.N10065);
            }

            // ログを出力し終わっていなくても強制的にシャットダウンされるため少し待つ
            t.Wait(100);
        }

        #endregion

        /// <summary>
        /// Deduplicate running instances
        /// </summary>
        private void DeduplicateRunningInstances()
        {
            // The list includes this process as well, so a count above one means another instance
            // with the same bundle identifier is running.
            var runningApps = NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier);
            if (runningApps.Count() > 1)
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.N10064);
                NSApplication.SharedApplication.Terminate(this);
            }
        }

        /// <summary>
        /// DeviceUUIDの作成
        /// </summary>
        private void createDeviceUUID()
        {
            // A UUID is created only once; any later launch that finds a stored value leaves it
            // unchanged.
            if (string.IsNullOrEmpty(DeviceUUIDSettingManager.Instance.Setting.DeviceUUID))
            {
                // The "N" format gives 32 hex digits with no hyphens.
                DeviceUUIDSettingManager.Instance.Setting.DeviceUUID = Guid.NewGuid().ToString("N");
                // The save is started but not awaited, so launch continues while the setting is
                // being written.
                DeviceUUIDSettingManager.Instance.SaveSettingAsync().ConfigureAwait(false);
            }
        }

        #region イベントハンドラ

        /// <summary>
        /// 終了時に呼び出されるメソッドです。
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        public override void WillTerminate(NSNotification notification)
        {
        }

        /// <summary>
        /// EventHandler between closing the final window OS Quit
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        /// 
        public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
        {
            // Returning false keeps the process alive after the main window is hidden or closed,
            // leaving the exit to the explicit Environment.Exit calls.
            return false;
        }

        /// <summary>
        /// EventHandler on termination
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
        {
            // If the main window's delegate is already closing, the app quits at once; otherwise
            // ApplicationManager can cancel the quit when CanClose returns false.
            if (sender.MainWindow != null && sender.MainWindow.Delegate is MainWindowDelegate && ((MainWindowDelegate)sender.MainWindow.Delegate).IsClosing)
            {
                return NSApplicationTerminateReply.Now;
            }
            else if(!ApplicationManager.Instance.CanClose())
            {
                return NSApplicationTerminateReply.Cancel;
            }
            return NSApplicationTerminateReply.Now;
        }

        /// <summary>
        /// Before launch finishes, the file name is stored as the second command-line value for
        /// parsing. After launch, error N10064 is shown instead. Either way the file is reported as
        /// handled.
        /// </summary>
        public override bool OpenFile(NSApplication sender, string filename)
        {
            if (isFinishLaunching)
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.N10064);
            }
            else
            {
                RenveLor.Plugin.Mac.Services.ApplicationEnvironmentService.CommandLineSecondValue = filename;
            }
            return true;
        }

        /// <summary>
        /// 新規作成処理が実行できるか?
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        public override bool ApplicationShouldOpenUntitledFile(NSApplication sender)
        {
            // Returning true lets AppKit go on to ApplicationOpenUntitledFile.
            return true;
        }

        /// <summary>
        /// 新規作成処理(このメソッド)が実行できるか?
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        public override bool ApplicationOpenUntitledFile(NSApplication sender)
        {
            // Reports the untitled file as opened without creating anything.
            return true;
        }

        #endregion

        /// <summary>
        /// 指されたControlのディスポーズ処理を行います
        /// 
        /// @param       
        ///              
        /// @return
        /// @exception
        /// </summary>
        void ReleaseDesignerOutlets()
        {

        }

    }
}
