using System.Linq;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using ScanCanvas.Tests;
using Xunit;

namespace RenveLor.Core.Tests
{
    /// <summary>
    /// Runs editing commands of the view models on a fresh main screen. Each test starts one, adds
    /// rectangles to its Manager, selects them through the selection manager, the element manager
    /// or the layer-panel rows, runs a command, and checks the geometry or the layer contents. The
    /// dialog tests use the recording base dialog service: they check the canvas it was given,
    /// build the dialog themselves through the core extension, and press its first button.
    /// </summary>
    public class EditingTests
    {
        /// <summary>
        /// Both are set by Start; xUnit makes a new instance of the class for each test, so they
        /// never carry over from one test to the next.
        /// </summary>
        private MainViewModel main;
        private EditViewModel edit;

        private Manager Manager => main.Manager;

        private void Start()
        {
            // the control panel creates the edit view model before the canvas view is loaded
            main = CoreHost.StartMain(CoreHost.NewFolder(), canvas => edit = new EditViewModel(canvas));
        }

        /// <summary>Selects the shapes in the layer panel, as a click on their rows does.</summary>
        private void SelectInLayerPanel(params IScanCanvasObject[] objects)
        {
            foreach (var obj in objects)
            {
                // The tests that use this expect the row's IsSelected to become a selection of the
                // object on the canvas.
                main.CanvasViewModelInstance.LayerTreeCollection.GetLayerObject(obj).IsSelected = true;
            }
        }

        /// <summary>
        /// Left edge of the bounds of all the shape's figures.
        /// </summary>
        private static double Left(IFreeForm f) => f.Figure.Figures.Bounds.Left;

        [Fact]
        public void AlignLeftMovesTheSelectedShapesToTheLeftmostEdge()
        {
            Start();
            // Rectangles are x, y, width, height: b starts at x 300, and aligning left moves it to
            // a's edge at 0.
            var a = EngineHost.AddRect(Manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(Manager, 300, 200, 100, 100);
            Manager.SelectionManager.Select(a, b);

            edit.AlignCommand.Execute(AlignmentPosition.Left);

            // Compared to 3 decimal places.
            Assert.Equal(0, Left(b), 3);
        }

        [Fact]
        public void FlipHorizontalMirrorsTheSelection()
        {
            Start();
            var a = EngineHost.AddRect(Manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(Manager, 200, 0, 50, 50);
            Manager.SelectionManager.Select(a, b);

            // The selection spans 0 to 250: mirrored, a's left becomes 250 - 100 = 150 and b's
            // becomes 250 - 250 = 0.
            edit.FlipCommand.Execute(FlipDirection.Horizontal);

            Assert.Equal(150, Left(a), 3);
            Assert.Equal(0, Left(b), 3);
        }

        [Fact]
        public void PathfinderWeldJoinsOverlappingShapesIntoOne()
        {
            Start();
            var a = EngineHost.AddRect(Manager, 0, 0, 100, 100);
            // Spanning 0 to 100 and 50 to 150, the overlapping pair welds into a single free form
            // 150 wide that replaces both.
            var b = EngineHost.AddRect(Manager, 50, 0, 100, 100);
            Manager.SelectionManager.Select(a, b);

            edit.PathfinderCommand.Execute(PathfinderKind.Weld);

            var welded = Assert.Single(Manager.GetAllObjects<IFreeForm>());
            Assert.Equal(150, welded.Figure.Figures.Bounds.Width, 3);
        }

        [Fact]
        public void GroupAndUngroupFromTheLayerPanel()
        {
            Start();
            var layers = main.CanvasViewModelInstance.LayerTreeViewModel;
            var a = EngineHost.AddRect(Manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(Manager, 200, 0, 100, 100);
            SelectInLayerPanel(a, b);

            layers.GroupCommand.Execute();
            // After grouping, the selected layer holds just the group.
            var group = Assert.Single(Manager.LayerManager.Selected.Items.Items);
            Assert.True(group.IsGroup());

            // Clearing first leaves the group as the only selection when Ungroup is checked.
            Manager.ClearSelection();
            SelectInLayerPanel(group);
            // Layer > Ungroup is enabled for a group (not for an attached one)
            Assert.True(layers.UngroupCommand.CanExecute());
            layers.UngroupCommand.Execute();
            // Ungrouping puts the two rectangles back as separate layer items.
            Assert.Equal(2, Manager.LayerManager.Selected.Items.Items.Count);

            SelectInLayerPanel(a, b);
            layers.AttachCommand.Execute();
            // Attaching also makes a single group, but this one is marked IsAsset.
            Assert.True(Assert.Single(Manager.LayerManager.Selected.Items.Items).AsGroup().IsAsset);
        }

        [Fact]
        public void TheDeleteKeyDeletesTheSelectedPointInPointEditing()
        {
            Start();
            var shape = EngineHost.AddRect(Manager, 0, 0, 200, 100);
            Manager.ElementManager.Select(shape);
            // Point editing needs the shape in the element manager first; then its corner at (200,
            // 0) is picked from the frame's points.
            Manager.ElementManager.Select(Manager.ElementManager.Frame.GetElementPointList().Single(p => p.Coordinate == new DoublePoint(200, 0)));

            main.ViewPreviewKeyDownHandler(null, new SCKeyEventArgs(SCKey.Delete, true, false, false, false, false));

            // The shape stays a single figure, now with 3 items.
            Assert.Equal(3, Assert.Single(Manager.GetAllObjects<IFreeForm>()).Figure.Figures.Figures.Single().Items.Count);
        }

        [Fact]
        public void BringToFrontPutsTheSelectedShapeOnTop()
        {
            Start();
            var layers = main.CanvasViewModelInstance.LayerTreeViewModel;
            var bottom = EngineHost.AddRect(Manager, 0, 0, 100, 100);
            var top = EngineHost.AddRect(Manager, 50, 50, 100, 100);
            // SelectAndClear leaves only the lower shape selected.
            Manager.SelectionManager.SelectAndClear(bottom);

            layers.ArrangeBringToFrontCommand.Execute();

            // the layer lists the top object first (CollectionOrder.Stack)
            Assert.Equal(new IScanCanvasObject[] { bottom, top }, Manager.LayerManager.Selected.Items.Items.ToArray());
        }

        [Fact]
        public void OffsetDialogAddsAnOffsetLine()
        {
            Start();
            var shape = EngineHost.AddRect(Manager, 0, 0, 1000, 1000);
            Manager.SelectionManager.SelectAndClear(shape);

            // The command only passes the canvas to the recorded ShowOffsetDialog; the test then
            // plays the platform by calling the core extension, which is expected to pass the
            // dialog view model to ShowWindow.
            edit.ShowOffsetDialogCommand.Execute();
            // the platform's dialog service shows the dialog as the core's extension does
            Assert.Same(main.CanvasViewModelInstance, Recorder.Get(CoreHost.BaseDialog).Last<CanvasViewModel>("ShowOffsetDialog"));
            BaseDialogServiceExtension.ShowOffsetDialog(CoreHost.BaseDialog, main.CanvasViewModelInstance);
            var dialog = Recorder.Get(CoreHost.BaseDialog).Last<OffsetDialogViewModel>("ShowWindow");
            // Pressing the first button is expected to apply the offset to the selection.
            dialog.CommonButtonList[0].BaseDialogButtonPressedAction();

            // Single fails unless exactly one new free form was added.
            var offset = Manager.GetAllObjects<IFreeForm>().Single(f => f != shape);
            // The offset line lies outside the 1000-wide square, so it is wider.
            Assert.True(offset.Figure.Figures.Bounds.Width > 1000);
        }

        [Fact]
        public void WeedingBoxDialogAddsABoxAroundTheSelection()
        {
            Start();
            var shape = EngineHost.AddRect(Manager, 0, 0, 1000, 1000);
            // Selected through the layer panel, which the weeding-box command is expected to act
            // on.
            SelectInLayerPanel(shape);

            edit.ShowWeedingBoxDialogCommand.Execute();
            Assert.Same(main.CanvasViewModelInstance, Recorder.Get(CoreHost.BaseDialog).Last<CanvasViewModel>("ShowWeedingBoxDialog"));
            BaseDialogServiceExtension.ShowWeedingBoxDialog(CoreHost.BaseDialog, main.CanvasViewModelInstance);
            var dialog = Recorder.Get(CoreHost.BaseDialog).Last<WeedingBoxDialogViewModel>("ShowWindow");
            dialog.CommonButtonList[0].BaseDialogButtonPressedAction();

            var box = Manager.GetAllObjects<IFreeForm>().Single(f => f != shape);
            // The new box's bounds have to enclose the square's bounds.
            Assert.True(box.Figure.Figures.Bounds.Contains(shape.Figure.Figures.Bounds, 0));
        }
    }
}
