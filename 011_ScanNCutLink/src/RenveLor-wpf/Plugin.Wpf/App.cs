/*
 * Runs the Windows plugin as a one-shot command process. OnStartup registers services, makes sure
 * a device ID exists and parses the command line. Depending on the command type, it then shows a
 * dialog and exits, authenticates, checks activation, or builds the MVVM main view and runs one
 * main view-model command. Exit codes are -1 for failure, 0 for success and 100 when the preview
 * dialog returns true. The WPF message service resolved early is kept for the dialogs shown later,
 * even after the plugin's message service replaces the registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Wpf.Views;

using TORMENEX.Core.Model;

using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Core.ViewModels;

namespace RenveLor.Plugin.Wpf
{
    using Strings = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// The start of the ScanNCutLink plugin for Windows: what the Mac plugin's AppDelegate does
    /// (the command line, sign-in, the ScanNCutLink activation, Setup with the main view, then the command).
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            // OnExplicitShutdown keeps the application alive while the main window is shown and
            // hidden; the branches of OnStartup end the process with Environment.Exit.
            new App { ShutdownMode = ShutdownMode.OnExplicitShutdown }.Run();
        }

        /// <summary>
        /// Maps each service interface to its Windows type in CDI. OnStartup calls this first,
        /// because every later step resolves services from CDI.
        /// </summary>
        private void registerServices()
        {
            CDI.RegisterType<IFontService, RenveLor.Wpf.Services.FontService>();
            CDI.RegisterType<IApplicationEnvironmentService, RenveLor.Wpf.Services.ApplicationEnvironmentService>();
            CDI.RegisterType<IMessageDialogService, RenveLor.Wpf.Services.MessageDialogService>();
            CDI.RegisterType<IGoogleAnalyticsService, RenveLor.Plugin.Wpf.Services.GoogleAnalyticsService>();
            CDI.RegisterType<IXmlSerializeService, RenveLor.Wpf.Services.XmlSerializeService>();
            CDI.RegisterType<IIndicatorDialogService, RenveLor.Plugin.Wpf.Services.IndicatorDialogService>();
            CDI.RegisterType<IHttpClientService, RenveLor.Wpf.Services.HttpClientService>();
            CDI.RegisterType<IProtectedDataService, RenveLor.Wpf.Services.ProtectedDataService>();
            CDI.RegisterType<IProxyDialogService, RenveLor.Wpf.Services.ProxyDialogService>();
            CDI.RegisterType<ILogOutputService, RenveLor.Wpf.Services.LogOutputService>();
            CDI.RegisterType<ILoginService, RenveLor.Plugin.Wpf.Services.LoginService>();
            CDI.RegisterType<IURLService, RenveLor.Wpf.Services.URLService>();
            CDI.RegisterType<ISupportFunctionService, RenveLor.Wpf.Services.SupportFunctionService>();
            CDI.RegisterType<IWebViewDialogService, RenveLor.Plugin.Wpf.Services.WebViewDialogService>();
            CDI.RegisterType<IImagePathService, RenveLor.Wpf.Services.ImagePathService>();
        }

        /// <summary>
        /// Because this is async void, the awaited authentication hands control back to the WPF
        /// dispatcher, and exceptions surface there rather than to a caller.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            registerServices();
            createDeviceUUID();

            // A parse failure and CutWithError are both treated as bad arguments. The raw
            // arguments are sent to analytics joined with no separator, and the process exits with
            // -1.
            if (!CommandUtil.ParseCommand() || CommandUtil.CommandType == CommandType.CutWithError)
            {
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_Common, GoogleAnalyticsConsts.GAAction_Argument, string.Join(string.Empty, CDI.Resolve<IApplicationEnvironmentService>().GetCommandLineArgs()), 1);
                Environment.Exit(-1);
                return;
            }
            CommandUtil.SetLanguage();
            CommandUtil.SendGoogleAnalytics();
            // Kept in a local so that the dialogs below still use this WPF implementation after
            // CDI is re-registered with the plugin's MessageDialogService.
            IMessageDialogService originalMessageService = CDI.Resolve<IMessageDialogService>();
            // These commands need no sign-in: each one shows its dialog and exits with 0, whatever
            // the user chooses.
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
                LoginUtil.ShowProxyDialog();
                Environment.Exit(0);
                return;
            }
            else if (CommandUtil.CommandType == CommandType.SignOut)
            {
                // SignOut needs a stored access code and CanvasAccessUtil.isWithinLimit() to be
                // true. Otherwise error N10011 is shown through the plugin's message service and
                // the process exits with -1. When both hold, sign-out continues to authentication
                // below.
                if (string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.AccessCode) || !CanvasAccessUtil.isWithinLimit())
                {
                    CDI.RegisterType<IMessageDialogService, RenveLor.Plugin.Wpf.Services.MessageDialogService>();
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.N10011);
                    Environment.Exit(-1);
                    return;
                }
            }
            // About and License skip authentication; every other remaining command must pass it.
            if (CommandUtil.CommandType != CommandType.ShowAbout && CommandUtil.CommandType != CommandType.ShowLicense)
            {
                // Environment.Exit ends the process, so nothing below runs after a failed
                // authentication.
                if (!await CanvasAccessUtil.Authenticate())
                {
                    Environment.Exit(-1);
                }
            }
            // Authenticate only signs in and then exits with 0.
            if (CommandUtil.CommandType == CommandType.Authenticate)
            {
                Environment.Exit(0);
                return;
            }
            else if (CommandUtil.CommandType == CommandType.CheckActivation)
            {
                // CheckActivation reports through the exit code: 0 when activated, or -1 after the
                // activation dialog when not.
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
                CommandUtil.CommandType == CommandType.CutWithError ||
                CommandUtil.CommandType == CommandType.Export ||
                CommandUtil.CommandType == CommandType.Transfer ||
                CommandUtil.CommandType == CommandType.Transferusb)
            {
                // File commands also require activation; without it, the activation dialog is
                // shown and the process exits with -1.
                if (!CanvasAccessUtil.ActivatedScanNCutLink)
                {
                    ShowNeedActivationDialog(originalMessageService);
                    Environment.Exit(-1);
                    return;
                }
            }

            // From here on, CDI resolves the plugin's MessageDialogService, whose static HasError
            // later decides the exit code of the file commands.
            CDI.RegisterType<IMessageDialogService, RenveLor.Plugin.Wpf.Services.MessageDialogService>();

            // the main window, in which the presenter puts the main view
            var window = new Window();
            MainWindow = window;
            // Initialize runs before the resolve below, so the MvvmCross container is set up when
            // IMvxAppStart is requested.
            var setup = new Setup(window.Dispatcher, new MvxSimpleWpfViewPresenter(window));
            setup.Initialize();

            Mvx.Resolve<IMvxAppStart>().Start();

            // shown once so that the canvas view loads and creates its manager, then hidden (the Mac window is ordered out)
            window.Show();
            // Invoke with an empty action at Background priority blocks until the dispatcher has
            // done its higher-priority work, such as loading and rendering. The view is therefore
            // loaded before Hide.
            window.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            window.Hide();

            // The casts assume the window's Content is an MvxWpfView whose ViewModel is a
            // MainViewModel; anything else throws here.
            var mainViewModel = (MainViewModel)((MvxWpfView)window.Content).ViewModel;

            switch (CommandUtil.CommandType)
            {
                case CommandType.Signin:
                    mainViewModel.AccountCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.SignOut:
                    mainViewModel.SignOutCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.Open:
                case CommandType.FcmPreview:
                case CommandType.CutWithError:
                case CommandType.Export:
                case CommandType.Transfer:
                case CommandType.Transferusb:
                    FileStateManager.Instance.SetFileState(false, CommandUtil.InputFilePath);
                    // The as-cast gives null if a different IBaseDialogService type is registered,
                    // and the ShowFcmPreviewDialog call below would then throw.
                    var baseDialogService = Mvx.Resolve<IBaseDialogService>() as RenveLor.Plugin.Wpf.Services.BaseDialogService;
                    // The warnings are queued with BeginInvoke on the UI context instead of being
                    // shown before the preview dialog opens.
                    mainViewModel.Manager.UIContext.BeginInvoke(() =>
                    {
                        ShowMessageDialog(originalMessageService, CommandUtil.WarningList);
                    });
                    // The exit code is 100 when the preview dialog returns true. Otherwise it is
                    // -1 if the plugin's message service recorded an error, else 0.
                    if (baseDialogService.ShowFcmPreviewDialog(mainViewModel))
                    {
                        Environment.Exit(100);
                    }
                    Environment.Exit(RenveLor.Plugin.Wpf.Services.MessageDialogService.HasError ? -1 : 0);
                    break;
                case CommandType.ShowLicense:
                    mainViewModel.LicenseCommand.Execute();
                    Environment.Exit(0);
                    break;
                case CommandType.ShowAbout:
                    mainViewModel.AboutCommand.Execute();
                    Environment.Exit(0);
                    break;
                // A command not handled above simply returns from OnStartup without calling Exit,
                // so the hidden window and the process stay alive.
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows nothing for null or empty input; otherwise it shows one dialog. Its type and title
        /// come from the first entry, and its body is every message joined by newlines. For
        /// example, warnings "A" and "B" give a body of A, a newline, then B, under the first
        /// warning's title.
        /// </summary>
        private void ShowMessageDialog(IMessageDialogService message, IEnumerable<MessageData> messageDatas)
        {
            if (messageDatas != null && messageDatas.Any())
            {
                message.Show(new MessageData(messageDatas.First().Type, messageDatas.First().Title, string.Join(Environment.NewLine, messageDatas.Select(msg => msg.Message))));
            }
        }

        /// <summary>
        /// The account button dismisses the dialog and opens the account management URL. OK is a
        /// plain button with an empty action.
        /// </summary>
        private void ShowNeedActivationDialog(IMessageDialogService message)
        {
            message.Show(new MessageData(MessageDialogType.YesNoCancel, Strings.MESSAGE_TITLE_ERROR, Strings.MESSAGE_BODY_NEED_AUTHENTICATION, new List<MessageDialogButton>() { new MessageDialogButton(Strings.TITLE_ACCOUNT, () => { message.Dismiss(); CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetAccountManagementURL()); }, ButtonStyle.Postive), new MessageDialogButton(Strings.BUTTON_TITLE_OK, () => { }, ButtonStyle.Normal) }));
        }

        /// <summary>
        /// Here OK is the positive button, and the manual button dismisses the dialog and opens the
        /// instruction manual URL. The activation dialog does it the other way round: its account
        /// button is the positive one.
        /// </summary>
        private void ShowInstructionManualDialog(IMessageDialogService message)
        {
            message.Show(new MessageData(MessageDialogType.Warning, Strings.MESSAGE_TITLE_WARN, Strings.MESSAGE_BODY_N10011, new List<MessageDialogButton>() { new MessageDialogButton(Strings.BUTTON_TITLE_INST_MANUAL, () => { message.Dismiss(); CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetURLForInstructionManual()); }, ButtonStyle.Normal), new MessageDialogButton(Strings.BUTTON_TITLE_OK, () => { }, ButtonStyle.Postive) }));
        }

        /// <summary>
        /// A device ID is created only when none is stored. It is a new GUID in "N" format: 32 hex
        /// digits with no hyphens.
        /// </summary>
        private void createDeviceUUID()
        {
            if (string.IsNullOrEmpty(DeviceUUIDSettingManager.Instance.Setting.DeviceUUID))
            {
                DeviceUUIDSettingManager.Instance.Setting.DeviceUUID = Guid.NewGuid().ToString("N");
                // The save task is not awaited, so startup goes on while it runs.
                DeviceUUIDSettingManager.Instance.SaveSettingAsync().ConfigureAwait(false);
            }
        }
    }
}
