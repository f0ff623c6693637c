/*
 * Runs the canvas on a real AppKit window. It builds the global services and a Manager by hand,
 * then drives the path, select and text tools with mouse events sent through the window. The
 * window and manager are held in static fields so the Mouse and Click helpers can reach them, and
 * the test sets both before it sends any event. After each step it checks the objects the tools
 * leave on the canvas.
 */
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.Canvas;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using ScanCanvas.Tool;
using Xunit;

namespace ScanCanvas.Tests
{
    public class MacCanvasTests
    {
        private static NSWindow window;
        private static Manager manager;

        /// <summary>
        /// The user's mouse at a point of the canvas (SC), as the window hands it to its views.
        /// </summary>
        private static void Mouse(NSEventType type, double x, double y)
        {
            // The point is turned from the canvas view's own coordinates into window coordinates
            // (null as the target view), which is what LocationInWindow holds.
            var canvas = manager.CanvasManager.CanvasView.GetContainer<NSView>();
            window.SendEvent(new NSEvent { Type = type, LocationInWindow = canvas.ConvertPointToView(new CGPoint(x, y), null) });
        }

        /// <summary>
        /// A press and a release at one point, with no drag in between.
        /// </summary>
        private static void Click(double x, double y)
        {
            Mouse(NSEventType.LeftMouseDown, x, y);
            Mouse(NSEventType.LeftMouseUp, x, y);
        }

        [Fact]
        public void DrawSelectDragAndTypeOnTheCanvasView()
        {
            // what AppDelegate's Setup, CanvasBaseView.Initialize/CreateManager and the canvas view model's first load do
            // (CanvasBaseView is in RenveLor.Mac, which this project cannot reference yet)
            window = new NSWindow(new CGRect(0, 0, 800, 600), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
            var view = new SCLFlippedView(new CGRect(0, 0, 800, 600));
            window.ContentView.AddSubview(view);
            Global.Init(new NativeOperator(), new DeviceDependentParameter(), new InputDevices.InputDevices(),
                new FontCompatibilityConverter(), new FontCompatibilityConverter(), Fake.Of<ISvgImportConfig>());
            TextPath.OS = OsType.Mac;
            manager = new Manager(CollectionOrder.Stack, new CanvasCreator(view), new DependencyInjectionService(),
                new UnitConverter.UnitVec2(6f, 12f, UnitConverter.Unit.Inch), 100, 0.04359f);
            manager.ElementManager.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false, true, false));
            manager.ElementManager.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false, false, true));
            manager.SetCanvasType(CanvasMatType.Inch12P);
            manager.CreateNew("Layer1");
            // Scaling to the mat and showing the canvas are queued on the UI context rather than
            // run at once.
            manager.UIContext.BeginInvoke(() =>
            {
                manager.CanvasManager.CalcScaleForMat(0, 0, UnitConverter.Unit.sc);
                manager.CanvasManager.Show();
            });

            // the path tool: four corners, then the first again closes the rectangle
            manager.ToolManager.ChangeTool<ToolInputPath>();
            // The fifth click repeats the first corner, which closes the path.
            foreach (var p in new[] { (2000, 2000), (8000, 2000), (8000, 6000), (2000, 6000), (2000, 2000) })
            {
                Click(p.Item1, p.Item2);
            }
            var rectangle = Assert.Single(manager.GetAllObjects<IFreeForm>());
            Assert.True(rectangle.Figure.Figures.Figures.Single().Closed);
            var drawn = rectangle.ObjFrame.RotatedBounds.Rect;
            // The corners span 2000–8000 by 2000–6000, so the frame is 6000 x 4000; values are
            // rounded to whole units before comparing.
            Assert.Equal(new[] { 2000.0, 2000, 6000, 4000 }, new[] { drawn.Left, drawn.Top, drawn.Width, drawn.Height }.Select(v => System.Math.Round(v)));

            // the select tool: press on its edge, drag, release
            manager.ToolManager.ChangeTool<ToolSelect>();
            // (3500, 2000) lies on the rectangle's top edge. The drags end 1000 right and 1000
            // down, so the frame's top-left moves from (2000, 2000) to (3000, 3000).
            Mouse(NSEventType.LeftMouseDown, 3500, 2000);
            Mouse(NSEventType.LeftMouseDragged, 4000, 2500);
            Mouse(NSEventType.LeftMouseDragged, 4500, 3000);
            Mouse(NSEventType.LeftMouseUp, 4500, 3000);
            Assert.Same(rectangle, manager.SelectionManager.Items.Single());
            var moved = rectangle.ObjFrame.RotatedBounds.Rect;
            Assert.Equal(3000, moved.Left, 0);
            Assert.Equal(3000, moved.Top, 0);

            // the text tool: click, type, end the input: the letters' outlines
            manager.ToolManager.ChangeTool<ToolInputText>();
            manager.TextObjectCanvasManager.FontInfo = new FontInfo("DejaVu Sans", FontStyle.FromWin(WinFontStyles.Normal), FontWeight.FromWin(WinFontWeights.Normal), "");
            Click(2000, 10000);
            // The text goes into the single text field that the text canvas holds after the click.
            manager.CanvasManager.CanvasText.GetContainer<NSView>().Subviews.OfType<NSTextField>().Single().Type("Hi");
            var text = Assert.Single(manager.GetAllObjects<IFreeForm>(), f => f.IsTextObject);
            Assert.Equal("Hi", text.TextPath.Text);
            Assert.Equal("DejaVu Sans", text.TextPath.FontName);
            // Three sub-paths fit one outline for H and two for the stem and dot of i.
            Assert.Equal(3, text.Figure.Figures.Figures.Count);
            // The left edge may sit a little right of the click, leaving room before the first
            // letter.
            Assert.InRange(text.ObjFrame.RotatedBounds.Rect.Left, 2000, 2500);
        }
    }
}
