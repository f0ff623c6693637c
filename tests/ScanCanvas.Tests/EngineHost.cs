// Test host: the platform side the engine calls (canvases, figures, input devices), without a screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
    /// Any platform interface: methods do nothing and return empty values; Invoke/BeginInvoke run their action,
    /// ConvertPointTo keeps the point, the selecting rectangle follows AddShape/MoveShape.
    /// </summary>
    public class Fake : DispatchProxy
    {
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public static T Of<T>() where T : class => Create<T, Fake>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (args.Length == 1 && args[0] is Action action)
            {
                action();
                return null;
            }
            if (method.Name == "ConvertPointTo")
            {
                return args[0];
            }
            if ((method.Name == "AddShape" || method.Name == "MoveShape") && args[0] is HeadlessSelectingRect rect)
            {
                rect.X = (double)args[1];
                rect.Y = (double)args[2];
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
            var result = Empty(method.ReturnType);
            if (method.Name.StartsWith("get_"))
            {
                props[method.Name.Substring(4)] = result;
            }
            return result;
        }

        private static object Empty(Type type)
        {
            if (type == typeof(void)) return null;
            if (type == typeof(string)) return "";
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type == typeof(ISelectingRect)) return new HeadlessSelectingRect();
            if (type == typeof(CanvasSizeInfo)) return CanvasSizeInfo.None;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                return Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()));
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return Array.CreateInstance(type.GetGenericArguments()[0], 0);
            if (type.IsInterface && !typeof(IEnumerable).IsAssignableFrom(type))
                return typeof(Fake).GetMethod(nameof(Of)).MakeGenericMethod(type).Invoke(null, null);
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            return null;
        }
    }

    public class HeadlessSelectingRect : ISelectingRect
    {
        public double X, Y, W, H;
        public object NativeShape => this;
        public void SetSize(double width, double height) { W = width; H = height; }
        public Rect Bounds => new Rect(X, Y, W, H);
    }

    /// <summary>
    /// A path figure that keeps its points and draws nothing; an image is a 2000 x 1000 rectangle (as 009 ImageElement gives it) that keeps its crop outline.
    /// </summary>
    public class HeadlessFigure : BaseFreeFormElement
    {
        private bool isImage;
        public PathGeometry Cropped;

        public HeadlessFigure(IManager manager, bool isImage = false) : base(manager)
        {
            this.isImage = isImage;
            if (isImage) Figures.Figures.Add(PathSegmentCollection.FromRect(new Rect(0, 0, 2000, 1000), false));
        }

        public override event SCMouseEventHandler MouseLeftButtonDown;
        public override event SCMouseEventHandler MouseLeftButtonUp;
        public override event SCMouseEventHandler MouseRightButtonDown;
        public override event SCMouseEventHandler MouseRightButtonUp;
        public override event SCMouseEventHandler MouseMove;
        public override event SCMouseEventHandler MouseEnter;
        public override event SCMouseEventHandler MouseLeave;
        public override event SCMouseEventHandler MouseDoubleClick;
        public override event SCQueryCursorEventHandler SCQueryCursor;
        public override event SCKeyEventHandler KeyDown;
        public override event SCKeyEventHandler KeyUp;

        public override IFigure Clone(IManager manager, bool addToCanvas = true)
        {
            var clone = new HeadlessFigure(manager) { isImage = isImage };
            clone.Figures.Assign(Figures.Clone().Figures);
            if (addToCanvas) manager.CanvasManager.Add(clone);
            return clone;
        }

        protected override IFigure AddFigure(IManager manager) => Clone(manager);
        public override void Destroy() { }
        public override T GetNativeShape<T>() => null;
        public override void SetSelectable(bool canSelect) { }
        public override void OnMouseLeftButtonUp(object sender, SCMouseEventArgs e) { }
        public override bool IsImage => isImage;
        public override string Base64Image => "";
        public override string Base64ImageTransformed => "";
        public override string Base64ThumbnailImage => "";
        public override void ClipImage(double x, double y, double w, double h) { }
        public override void CropImage(PathGeometry geo) => Cropped = geo;
        public override bool ContainsPoint(DoublePoint pos) => GetActualBounds().PtInRect(pos);
    }

    public class HeadlessFigureBuilder : IFigureBuilder
    {
        private IManager manager;
        public void SetManager(IManager manager) => this.manager = manager;
        public IFigure Build(FigureType figType, string base64Image = "") => new HeadlessFigure(manager, figType == FigureType.image);
    }

    public class HeadlessDI : IDependencyInjectionService
    {
        public IFigureBuilder FigureBuilder { get; } = new HeadlessFigureBuilder();
        public IFreeFormFactory FreeFormFactory { get; } = Fake.Of<IFreeFormFactory>();
        public ITextGeometryCreator TextGeometryCreator { get; } = Fake.Of<ITextGeometryCreator>();
        public IUIContext UIContext { get; } = Fake.Of<IUIContext>();
        public IEvents Events { get; } = Fake.Of<IEvents>();
        public IThumbnailCreator ThumbnailCreator { get; } = Fake.Of<IThumbnailCreator>();
        public void DeviceDependentConfig(IManager manager) { }
    }

    public static class EngineHost
    {
        // the program's order (CollectionOrder.Stack): the top object first
        public static Manager Create()
        {
            Global.Init(Fake.Of<INativeOperator>(), Fake.Of<IDeviceDependentParameters>(), Fake.Of<IInputDevices>(),
                new FontCompatibilityConverter(), new FontCompatibilityConverter(), Fake.Of<ISvgImportConfig>());
            var manager = new Manager(CollectionOrder.Stack, Fake.Of<ICanvasCreator>(), new HeadlessDI(),
                new UnitConverter.UnitVec2(0, 0, UnitConverter.Unit.sc));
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
