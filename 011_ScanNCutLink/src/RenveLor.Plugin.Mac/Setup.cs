/*
 * Configures the MvvmCross Mac application for the plugin. Setup creates the core App and keeps
 * the default presenter. During first-chance initialization it maps each service interface to a
 * Mac implementation in the IoC container, with several interfaces backed by EmptyService. It also
 * adds a binding for the Value property of NumericUpDownController and replaces the debug trace
 * with one that drops every message.
 */
using System;
using System.Diagnostics;

using AppKit;
using Foundation;

using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;

using MvvmCross.Mac.Platform;
using MvvmCross.Mac.Views.Binding;
using MvvmCross.Mac.Views.Presenters;

using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;

using RenveLor.Core;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Services;
using RenveLor.Mac.EncryptDecript;
using RenveLor.Mac.Views;
using RenveLor.Mac.Views.CustomControl;

namespace RenveLor.Plugin.Mac
{
    public class Setup : MvxMacSetup
    {
        /// <summary>
        /// Hands the application delegate and window to MvxMacSetup unchanged.
        /// </summary>
        public Setup(MvxApplicationDelegate applicatenDelegate, NSWindow window)
            : base(applicatenDelegate, window)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            // Creates the core App object that MvvmCross starts with.
            return new RenveLor.Core.App();
        }

        protected override IMvxMacViewPresenter CreatePresenter()
        {
            return base.CreatePresenter();
        }

        protected override void InitializeFirstChance()
        {
            // The base call runs first so the platform's own setup is in place before these
            // registrations are added.
            base.InitializeFirstChance();
            // RegisterType builds a new instance on each resolve, so no single object is shared
            // among consumers of an interface.
            Mvx.RegisterType<IObjectListService, ObjectListService>();
            // Docking, color picking, application and Mac tree requests all resolve to
            // EmptyService. The fully qualified names pick classes from this plugin's Services
            // namespace.
            Mvx.RegisterType<IDockFloatWindowService, RenveLor.Plugin.Mac.Services.EmptyService>();
            Mvx.RegisterType<IFileDialogService, RenveLor.Plugin.Mac.Services.FileDialogService>();
            Mvx.RegisterType<IColorPickerService, RenveLor.Plugin.Mac.Services.EmptyService>();
            Mvx.RegisterType<IGeneralWindowService, GeneralWindowService>();
            Mvx.RegisterType<IMainWindowService, MainWindowService>();
            Mvx.RegisterType<IFileService, FileService>();
            Mvx.RegisterType<ILineAttributeService, LineAttributeService>();
            Mvx.RegisterType<ILinePatternService, LinePatternService>();
            Mvx.RegisterType<IBaseDialogService, RenveLor.Plugin.Mac.Services.BaseDialogService>();
            Mvx.RegisterType<IImageTraceService, ImageTraceService>();
            Mvx.RegisterType<IPathService, PathService>();
            Mvx.RegisterType<IApplicationService, RenveLor.Plugin.Mac.Services.EmptyService>();
            Mvx.RegisterType<IPathDataService, PathDataService>();
            Mvx.RegisterType<ICursorService, CursorService>();
            Mvx.RegisterType<IAESService, AESService>();
            Mvx.RegisterType<IMacTreeService, RenveLor.Plugin.Mac.Services.EmptyService>();
            Mvx.RegisterType<ICanvasAreaService, CanvasAreaService>();
            Mvx.RegisterType<IImageService, ImageService>();
            Mvx.RegisterType<IPDFService, PDFService>();
            Mvx.RegisterType<IWebViewDialogService, RenveLor.Plugin.Mac.Services.WebViewDialogService>();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The base factories are registered first so the default bindings stay available.
            base.FillTargetFactories(registry);
            // Adds a factory that wraps each NumericUpDownController bound through its Value
            // property in a new NumericUpDownValueBinding.
            registry.RegisterCustomBindingFactory<NumericUpDownController>("Value", (vc) => new NumericUpDownValueBinding(vc));
        }

        protected override IMvxTrace CreateDebugTrace()
        {
            // Returning EmptyTrace discards all MvvmCross debug trace output.
            return new EmptyTrace();
        }

        /// <summary>
        /// Every IMvxTrace overload has an empty body, so messages are never written, format
        /// arguments are never applied and message delegates are never invoked.
        /// </summary>
        class EmptyTrace : IMvxTrace
        {
            public void Trace(MvxTraceLevel level, string tag, Func<string> message)
            {
            }

            public void Trace(MvxTraceLevel level, string tag, string message)
            {
            }

            public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
            {
            }
        }
    }
}
