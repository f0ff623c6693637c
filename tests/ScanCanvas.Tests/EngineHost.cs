// Test host: the engine joined to its Mac layer (ScanCanvas.Mac) on a view that no window shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using ScanCanvas.Text;

// the engine runs on one thread: SUnionDivide keeps globals, Global and the managers are static
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ScanCanvas.Tests
{
    /// <summary>
    /// Any platform interface the program does not implement itself: methods do nothing and return empty values;
    /// Invoke/BeginInvoke run their action.
    /// </summary>
    public class Fake : DispatchProxy
    {
        /// <summary>
        /// Values set through properties, returned by later gets.
        /// </summary>
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public static T Of<T>() where T : class => Create<T, Fake>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // Any call with one Action runs it at once, so Invoke and BeginInvoke behave
            // synchronously.
            if (args.Length == 1 && args[0] is Action action)
            {
                action();
                return null;
            }
            if (method.Name.StartsWith("set_"))
            {
                props[method.Name.Substring(4)] = args[0];
                return null;
            }
            if (method.Name.StartsWith("get_") && props.TryGetValue(method.Name.Substring(4), out var value))
            {
                return value;
            }
            // A getter's first empty value is kept, so repeated reads return the same object, such
            // as the same nested fake.
            var result = Empty(method.ReturnType);
            if (method.Name.StartsWith("get_"))
            {
                props[method.Name.Substring(4)] = result;
            }
            return result;
        }

        /// <summary>
        /// Builds an empty value for a return type, checked in order: void, string, value types,
        /// arrays, list and sequence interfaces, other interfaces, constructible classes.
        /// </summary>
        private static object Empty(Type type)
        {
            if (type == typeof(void)) return null;
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                return Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()));
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return Array.CreateInstance(type.GetGenericArguments()[0], 0);
            // Other interfaces get a nested fake. Collection interfaces besides IList<> and
            // IEnumerable<> fall through to null.
            if (type.IsInterface && !typeof(IEnumerable).IsAssignableFrom(type))
                return typeof(Fake).GetMethod(nameof(Of)).MakeGenericMethod(type).Invoke(null, null);
            // Concrete types need a parameterless constructor; anything else gives null.
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            return null;
        }
    }

    public static class EngineHost
    {
        /// <summary>
        /// The engine as the Mac program joins it (ScanCanvas.Mac: native operator, input devices, canvases on a view,
        /// figures); the SVG import settings are the program's (RenveLor.Core), faked here. The program's order
        /// (CollectionOrder.Stack): the top object first.
        /// </summary>
        public static Manager Create(CanvasMatType mat = CanvasMatType.None)
        {
            // Global is static and each Create sets it again, which is why the tests run one at a
            // time.
            Global.Init(new NativeOperator(), new DeviceDependentParameter(), new InputDevices.InputDevices(),
                new FontCompatibilityConverter(), new FontCompatibilityConverter(), Fake.Of<ISvgImportConfig>());
            // The 800 x 600 view is never put in a window.
            var manager = new Manager(CollectionOrder.Stack, new CanvasCreator(new SCLFlippedView(new CGRect(0, 0, 800, 600))), new DependencyInjectionService(),
                new UnitConverter.UnitVec2(0, 0, UnitConverter.Unit.sc));
            if (mat != CanvasMatType.None)
            {
                manager.SetCanvasType(mat);
            }
            manager.CreateNew("Layer1");
            manager.CanvasManager.CanvasSelect.EnableSelection = true;
            return manager;
        }

        /// <summary>
        /// A w x h rectangle (sc units) with its top-left at (x, y), added to the selected layer.
        /// </summary>
        public static IFreeForm AddRect(Manager manager, double x, double y, double w, double h)
        {
            var figures = new PathSegmentCollections(new[] { PathSegmentCollection.FromRect(new Rect(x, y, w, h), true) });
            var freeForm = new FreeForm(manager, true, figures);
            manager.CanvasManager.AddFreeForm(freeForm, null, false, true, true);
            return freeForm;
        }
    }
}
