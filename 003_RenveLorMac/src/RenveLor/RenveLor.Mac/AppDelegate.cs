/*
 * Starts and stops the macOS app. AwakeFromNib registers every type in this assembly whose name
 * ends in Service, creates a throwaway window on newer systems, sets the UI language and menu
 * labels, and disables the main menu. DidFinishLaunching then saves settings and quits on a second
 * running instance or failed authentication. After that it builds the main window, runs MvvmCross
 * start-up and shows the window. Unhandled and unobserved exceptions are logged, reported to
 * Google Analytics and shown as error dialogs. Setup registers core services and initializes the
 * ScanCanvas library.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Globalization;

using Foundation;
using AppKit;
using MvvmCross.Platform.IoC;
using MvvmCross.Platforms.Mac.Core;

using CoreGraphics;
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;

using static CYROVIA.LogOutput;
using RenveLor.Mac.Views;
using RenveLor.Mac.Utils;
using Resources = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac
{
	using Resources = RenveLor.Resources.Strings.Resources;
	[Register ("AppDelegate")]
	public class AppDelegate : MvxApplicationDelegate<Setup, Core.App>
    {
        public static readonly bool ProxyDisabled = false;
        /// <summary>
        /// Set 50 ms into DidFinishLaunching. OpenFile uses it to tell a document opened at launch
        /// from one opened later.
        /// </summary>
        bool isFinishLaunching = false;
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			registerServices();
            showEmptyWindowIfNeeded();
            SetMenuString();
            MainMenuUtils.SetEnableForAllMainMenu(false);
        }

		/// <summary>
		/// Window 配下のメニューにMain Windowが追加されない問題を防ぐため、Empty Windowを作成する
		/// </summary>
		void showEmptyWindowIfNeeded()
		{
            NSOperatingSystemVersion osVersion = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
            // True on 10.14 and later, including every major version above 10, such as 11.0.
            if ((osVersion.Major == 10 && osVersion.Minor >= 14) || osVersion.Major > 10)
            {
                // The window is sized to zero, shown and closed at once, so it never stays on
                // screen.
                var window = new NSWindow();
                var frame = window.Frame;
                frame.Width = 0;
                frame.Height = 0;
                window.SetFrame(frame, false);
                window.IsVisible = true;
                window.Close();
            }
		}

		void registerServices()
		{
            // Each such type is registered under the interfaces it implements. Every CDI.Resolve
            // call below depends on this having run first.
            CDI.RegisterTypes(Assembly.GetExecutingAssembly().GetTypes().EndingWith("Service").AsInterfaces());
		}

        /// <summary>
        /// シングルトンのメインウィンドウ
        /// </summary>
        MainWindow MainWindow
        {
            // Null until DidFinishLaunching assigns WindowManager.MainWindow.
            get { return WindowManager.MainWindow; }
        }

		public async override void DidFinishLaunching(NSNotification notification)
		{
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            // OpenFile calls that arrive before this point store the file name, and later ones are
            // refused.
            await Task.Delay(50);
            isFinishLaunching = true;
            await ApplicationSettingManager.Instance.SaveSettingAsync();

            if (NSColorPanel.SharedColorPanelExists)
            {
                if (NSColorPanel.SharedColorPanel.IsVisible)
                {
                    NSColorPanel.SharedColorPanel.Close();
                }
            }

            if (ProxyDisabled)
            {
                ProxySettingManager.Instance.Setting.ProxyType = Core.Utils.ProxyMode.None;
            }

            // The running list includes this process, so a count above one means another copy is
            // open.
            DeduplicateRunningInstances();

            await NewsDataManager.Instance.UpdateNewsData();

            createDeviceUUID();
            var loginService = CDI.Resolve<ILoginService>();
            loginService.ShowSplash();
            if (await CanvasAccessUtil.Authenticate() == false)
            {
                loginService.CloseSplash();
                NSApplication.SharedApplication.Terminate(this);
            }

			var controller = new MainWindowController();
            WindowManager.MainWindow = controller.Window;
			WindowManager.Add(this.MainWindow);

            CDI.Resolve<IGoogleAnalyticsService>().TrackView(this.MainWindow.GetType().ToString());

            MvxMacSetupSingleton.EnsureSingletonAvailable(this, new ViewPresenter(this)).EnsureInitialized();

			RunAppStart(null);

            this.MainWindow.MakeKeyAndOrderFront(this);

            // Turns off the full-screen menu item that AppKit adds on its own, and shortens the
            // initial tooltip delay.
            NSUserDefaults.StandardUserDefaults.SetBool(false, "NSFullScreenMenuItemEverywhere");
            NSUserDefaults.StandardUserDefaults.SetInt(10, "NSInitialToolTipDelay");
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			LogUnhandledException(e.ExceptionObject as Exception);
		}

		void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
            // Sent to the main thread because handling shows a dialog. SetObserved then marks the
            // exception as handled, so the runtime does not escalate it.
            InvokeOnMainThread(()=>
			{
				LogUnhandledException(e.Exception);
			});
            e.SetObserved();
		}

		void LogUnhandledException(Exception e)
		{
            var ga = CDI.Resolve<IGoogleAnalyticsService>();
            var messageDialogService = CDI.Resolve<IMessageDialogService>();
			// The log write starts first and runs alongside the analytics calls and the dialog.
			var logTask = LogOutputUtil.WriteAsync(
				Event.Error,
				"UnhandledException",
				e.ToString());

            // Only out-of-memory gets its own error code; every other exception is reported as an
            // unexpected problem.
            if (e is OutOfMemoryException)
            {
                ga.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.ERR_OutOfMemory.ToString(), 1);
                ga.TrackException(e.ToString(), true);
                messageDialogService.ShowError(ErrorCode.ERR_OutOfMemory);
            }
            else
            {
                ga.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.ERR_UnexpectedProblem.ToString(), 1);
                ga.TrackException(e.ToString(), true);
                messageDialogService.ShowError(ErrorCode.ERR_UnexpectedProblem);
            }
            // Waits at most 100 ms for the log write.
            logTask.Wait(100);
		}

		void DeduplicateRunningInstances()
		{
			var runningInstances = NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier);
            if (runningInstances.Count() > 1)
			{
				CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.ERR_AlreadyBooted, GoogleAnalyticsConsts.GACategory_PC_NOGUI);
				NSApplication.SharedApplication.Terminate(this);
			}
		}

		void createDeviceUUID()
		{
            if (string.IsNullOrEmpty(DeviceUUIDSettingManager.Instance.Setting.DeviceUUID))
			{
                // Format N gives 32 hex digits with no hyphens. The save is started but not
                // awaited.
                DeviceUUIDSettingManager.Instance.Setting.DeviceUUID = Guid.NewGuid().ToString("N");
                DeviceUUIDSettingManager.Instance.SaveSettingAsync().ConfigureAwait(false);
			}
		}

		#region アプリケーション終了時

		public override void WillTerminate(NSNotification notification)
		{
        }

		/// <summary>
		/// The app quits as soon as its last window closes.
		/// </summary>
		public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
		{
			return true;
		}

		#endregion
        void SetMenuString()
        {
            setLanguageSetting();
            MainMenuUtils.SetMainMenuLabel();
        }

        void setLanguageSetting()
        {
            if (ApplicationSettingManager.Instance.Setting.Language == "")
            {
                // Only the two-letter prefix is checked, but the full name is stored. A ja-JP
                // system with ja in the list stores ja-JP, and a system whose language is not
                // listed gets en.
                if (LanguageManager.LanguageList.Contains(System.Globalization.CultureInfo.CurrentCulture.Name.Substring(0, 2)))
                {
                    // OSで設定されている言語を取得
                    ApplicationSettingManager.Instance.Setting.Language = System.Globalization.CultureInfo.CurrentCulture.Name;
                }
                else
                {
                    // 英語
                    ApplicationSettingManager.Instance.Setting.Language = "en";
                }
            }
            // The chosen culture drives both the resource strings and the environment service.
            var culture = new CultureInfo(ApplicationSettingManager.Instance.Setting.Language);
            Resources.Culture = culture;
            CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(culture);
        }

        public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
        {
            // If the main window controller is already closing, the app quits at once. Otherwise
            // ApplicationManager decides whether closing is allowed, and termination is cancelled
            // if it is not.
            var controller = sender.MainWindow?.WindowController as MainWindowController;
            if (controller?.IsClosing ?? false)
            {
                return NSApplicationTerminateReply.Now;
            }

            return TORMENEX.Core.Model.ApplicationManager.Instance.CanClose() ? NSApplicationTerminateReply.Now : NSApplicationTerminateReply.Cancel;
        }

        public override bool OpenFile(NSApplication sender, string filename)
        {
            // After launch, a further document is refused with the already-booted error. Before
            // that, the path is stored as the second command-line value.
            if (isFinishLaunching)
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.ERR_AlreadyBooted, GoogleAnalyticsConsts.GACategory_PC_NOGUI);
            }
            else
            {
                Services.ApplicationEnvironmentService.CommandLineSecondValue = filename;
            }
            return true;
        }

        public override bool ApplicationShouldOpenUntitledFile(NSApplication sender)
        {
            return true;
        }

        /// <summary>
        /// Reports the untitled-file request as handled without opening a document.
        /// </summary>
        public override bool ApplicationOpenUntitledFile(NSApplication sender)
        {
            return true;
        }

        void ReleaseDesignerOutlets()
        {
        }
    }

    public class Setup : MvxMacSetup<RenveLor.Core.App>
    {
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();
            // Registers core types ending in Service under their interfaces with MvvmCross, before
            // ScanCanvas is set up.
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsDynamic();

			// Builds two font compatibility tables from the canvas settings: one for OS fonts and
			// one for SVG export.
			var fontConvertTable = new ScanCanvas.Text.FontCompatibilityConverter(CanvasSettingManager.Instance.GetOsFontCompatibilityValues());
			var fontExportTable = new ScanCanvas.Text.FontCompatibilityConverter(CanvasSettingManager.Instance.GetSvgFontCompatibilityValues());
            ScanCanvas.Global.Init(new ScanCanvas.NativeOperator(), new ScanCanvas.Geometry.DeviceDependentParameter(), new ScanCanvas.InputDevices.InputDevices(), fontConvertTable, fontExportTable, CanvasSettingManager.Instance.GetSvgImportConfig());
            // The default Mac font is the system user font at label size.
            ScanCanvas.Global.MacDefaultFontName = ScanCanvas.Text.MacFontInfo.FromNSFont(NSFont.UserFontOfSize(NSFont.LabelFontSize)).Name;
        }

        protected override void FillTargetFactories(MvvmCross.Binding.Bindings.Target.Construction.IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            
            // Lets bindings target the Value property of NumericUpDownController through
            // NumericUpDownValueBinding.
            registry.RegisterCustomBindingFactory<Views.CustomControl.NumericUpDownController>("Value", vc => new Views.CustomControl.NumericUpDownValueBinding(vc));
        }
    }

    /// <summary>
    /// Not called by the shown code. It only references NSButton.Enabled, so the property appears
    /// in compiled code.
    /// </summary>
    public class LinkerPleaseInclude
    {
        public void Include(NSButton button)
        {
            button.Enabled = true;
        }
    }
}
