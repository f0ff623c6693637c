/*
 * Configures the WPF host for MvvmCross. It names the core App as the application to start. During
 * first-chance initialization it lets tooltips show on disabled controls, and it sets up the
 * ScanCanvas globals when a main window already exists. It then maps each core service interface
 * to a WPF implementation, so later resolves through Mvx get these types.
 */
using MvvmCross.Platform.Converters;
using System.Windows.Controls;
using System.Windows.Threading;

namespace RenveLor.Plugin.Wpf
{
    public class Setup : MvvmCross.Wpf.Platform.MvxWpfSetup
    {
        /// <summary>
        /// The UI dispatcher and view presenter go straight to the MvvmCross WPF base setup, which
        /// owns them from here on.
        /// </summary>
        public Setup(Dispatcher uiThreadDispatcher, MvvmCross.Wpf.Views.IMvxWpfViewPresenter presenter)
            : base(uiThreadDispatcher, presenter)
        {
        }

        /// <summary>
        /// MvvmCross starts the core App object returned here.
        /// </summary>
        protected override MvvmCross.Core.ViewModels.IMvxApplication CreateApp()
        {
            return new RenveLor.Core.App();
        }

        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();
            
            // This changes the default of ShowOnDisabled to true for every Control-derived
            // element. WPF throws if metadata is overridden twice for the same type, so this
            // method must run only once per process.
            ToolTipService.ShowOnDisabledProperty.OverrideMetadata(typeof(Control),
                new System.Windows.FrameworkPropertyMetadata(true));


            // DeviceDependentParameter is built from the main window. If there is no Application
            // or no MainWindow yet, ScanCanvas.Global.Init is skipped entirely, and canvas code
            // that needs those globals gets nothing. Setup should therefore be created after the
            // main window is assigned.
            if (System.Windows.Application.Current?.MainWindow != null)
            {
                // OS and SVG font substitution tables are read separately from the settings
                // singleton, giving two independent converters.
                var osFontConverter = new ScanCanvas.Text.FontCompatibilityConverter(Core.Models.CanvasSettingManager.Instance.GetOsFontCompatibilityValues());
                var svgFontConverter = new ScanCanvas.Text.FontCompatibilityConverter(Core.Models.CanvasSettingManager.Instance.GetSvgFontCompatibilityValues());
                var svgImportConfig = Core.Models.CanvasSettingManager.Instance.GetSvgImportConfig();

                ScanCanvas.Global.Init(new ScanCanvas.NativeOperator(), new ScanCanvas.Geometry.DeviceDependentParameter(System.Windows.Application.Current.MainWindow), new ScanCanvas.InputDevices.InputDevices(), osFontConverter, svgFontConverter, svgImportConfig);
            }

            // Mvx.RegisterType builds a new instance on each resolve rather than sharing one.
            // EmptyService backs three interfaces here, at 48, 50 and 64.
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IDockFloatWindowService, RenveLor.Plugin.Wpf.Services.EmptyService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IFileDialogService, RenveLor.Plugin.Wpf.Services.FileDialogService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IColorPickerService, RenveLor.Plugin.Wpf.Services.EmptyService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.INavigationService, RenveLor.Wpf.Services.NavigationService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IObjectListService, RenveLor.Wpf.Services.ObjectListService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IGeneralWindowService, RenveLor.Wpf.Services.GeneralWindowService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.ILineAttributeService, RenveLor.Wpf.Services.LineAttributeService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.ILinePatternService, RenveLor.Wpf.Services.LinePatternService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IPathDataService, RenveLor.Wpf.Services.PathDataService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IFileService, RenveLor.Wpf.Services.FileService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IMoveBetweenMatService, RenveLor.Wpf.Services.MoveBetweenMatService>();
            // Some implementations come from RenveLor.Plugin.Wpf.Services and others from
            // RenveLor.Wpf.Services, so check the namespace before changing an implementation.
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IMainWindowService, RenveLor.Plugin.Wpf.Services.MainWindowService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IPathService, RenveLor.Wpf.Services.PathService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IHttpClientService, RenveLor.Wpf.Services.HttpClientService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.ICursorService, RenveLor.Wpf.Services.CursorService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IAESService, RenveLor.Wpf.Services.AESService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IApplicationService, RenveLor.Plugin.Wpf.Services.EmptyService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IMacTreeService, RenveLor.Wpf.Services.MacTreeService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.ICanvasAreaService, RenveLor.Wpf.Services.CanvasAreaService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IUsbTransferService, RenveLor.Wpf.Services.UsbTransferService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IBaseDialogService, RenveLor.Plugin.Wpf.Services.BaseDialogService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IImageTraceService, RenveLor.Wpf.Services.ImageTraceService>();
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IImageService, RenveLor.Wpf.Services.ImageService>();
            // This is the last registration. Any interface not mapped in this list cannot be
            // resolved through these registrations.
            MvvmCross.Platform.Mvx.RegisterType<RenveLor.Core.Services.IWebViewDialogService, RenveLor.Plugin.Wpf.Services.WebViewDialogService>();
        }
    }
}
