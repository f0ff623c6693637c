// Test host for the view models: the engine on its Mac layer (ScanCanvas.Tests/EngineHost.cs) and recording doubles for the platform services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Tests;
using ScanCanvas.Text;
using Unity;
using Xunit;
using static ScanCanvas.Geometry.UnitConverter;


namespace RenveLor.Core.Tests
{
    /// <summary>A platform service that records its calls; a method answers from Returns, else like Fake.</summary>
    public class Recorder : Fake
    {
        /// <summary>
        /// Every call in the order made, by method name only, so overloads of one name share
        /// entries.
        /// </summary>
        public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
        /// <summary>
        /// Keyed by method name alone: a value set here answers every overload of that name,
        /// whatever the arguments.
        /// </summary>
        public readonly Dictionary<string, object> Returns = new Dictionary<string, object>();

        /// <summary>
        /// DispatchProxy builds an object that implements T and routes every call to Invoke; T has
        /// to be an interface.
        /// </summary>
        public static T Of<T>() where T : class => DispatchProxy.Create<T, Recorder>();

        /// <summary>
        /// The cast only works for objects made by Of; any other service throws
        /// InvalidCastException.
        /// </summary>
        public static Recorder Get(object service) => (Recorder)service;

        /// <summary>
        /// Takes the latest call of that name and returns its first argument cast to T; it throws
        /// when there is no such call, the call had no arguments, or the type does not match.
        /// </summary>
        public T Last<T>(string name) => (T)Calls.Last(c => c.Name == name).Args[0];

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Add((method.Name, args));
            return Returns.TryGetValue(method.Name, out var value) ? value : base.Invoke(method, args);
        }
    }

    public static class CoreHost
    {
        /// <summary>
        /// Set on each StartMain so tests can reach the recorders; as statics they hold the
        /// instances from the latest start.
        /// </summary>
        public static IBaseDialogService BaseDialog;
        public static IMessageDialogService MessageDialog;
        public static IFileDialogService FileDialog;

        public static string NewFolder()
        {
            // The 32-digit Guid gives each start its own folder, so tests share no files; the
            // folder is not removed here.
            var folder = Path.Combine(Path.GetTempPath(), "renvelor-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Registers the services as the platform Setup does and starts the main screen with its canvas.</summary>
        public static MainViewModel StartMain(string folder, Action<CanvasViewModel> beforeViewLoaded = null)
        {
            CDI.RegisterInstance<IApplicationEnvironmentService>(new TestEnvironmentService(folder));
            CDI.RegisterInstance<IXmlSerializeService>(new TestXmlSerializeService());
            CDI.RegisterInstance(MessageDialog = Recorder.Of<IMessageDialogService>());
            CDI.RegisterInstance(Fake.Of<IGoogleAnalyticsService>());
            CDI.RegisterInstance(Fake.Of<ISupportFunctionService>());
            CDI.RegisterInstance(Fake.Of<IIndicatorDialogService>());
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxMainThreadDispatcher(null));
            Mvx.IoCProvider.RegisterSingleton<IObjectListService>(new ObjectListServiceBase());
            Mvx.IoCProvider.RegisterSingleton(Fake.Of<IDockFloatWindowService>());
            Mvx.IoCProvider.RegisterSingleton(Fake.Of<IMainWindowService>());
            Mvx.IoCProvider.RegisterSingleton(BaseDialog = Recorder.Of<IBaseDialogService>());
            Mvx.IoCProvider.RegisterSingleton(FileDialog = Recorder.Of<IFileDialogService>());
            foreach (var type in new[] { typeof(IPathService), typeof(ILineAttributeService), typeof(ICursorService), typeof(IImageService),
                typeof(IFontService), typeof(IFileService), typeof(IImagePathService), typeof(ILogOutputService), typeof(IPathDataService),
                typeof(IImageTraceService), typeof(IGeneralWindowService), typeof(ILinePatternService), typeof(IURLService),
                typeof(IMacTreeService), typeof(IColorPickerService), typeof(ICanvasAreaService), typeof(IApplicationService), typeof(IMoveBetweenMatService) })
            {
                // Fake.Of is generic, so reflection builds Of<type> for each listed interface; it
                // is static and takes no parameters, hence Invoke(null, null).
                var fake = typeof(Fake).GetMethod(nameof(Fake.Of)).MakeGenericMethod(type).Invoke(null, null);
                // The factory returns the one captured fake, and the same object goes into the CDI
                // container, so a lookup through either container gets the same instance.
                Mvx.IoCProvider.RegisterSingleton(type, () => fake);
                CDI.GetInstance().Container.RegisterInstance(type, fake);
            }
            Global.Init(new NativeOperator(), new ScanCanvas.Geometry.DeviceDependentParameter(), new ScanCanvas.InputDevices.InputDevices(),
                new FontCompatibilityConverter(), new FontCompatibilityConverter(), Fake.Of<ISvgImportConfig>());

            // The canvas manager is added first, then the optional hook runs, then
            // ViewLoadedCommand, so a hook sees the canvas view model with its manager but before
            // the view has loaded.
            var main = new MainViewModel();
            main.CanvasViewModelInstance.AddNewManager(new CanvasCreator(new SCLFlippedView(new CoreGraphics.CGRect(0, 0, 800, 600))), new DependencyInjectionService(), new UnitVec2(0, 0, Unit.sc),
                DrawableViewModel.ManagerType.Canvas);
            beforeViewLoaded?.Invoke(main.CanvasViewModelInstance);
            main.CanvasViewModelInstance.ViewLoadedCommand.Execute();
            return main;
        }
    }
}
