/*
 * Runs editing operations on the ScanCanvas engine with no UI: each test gets a fresh manager from
 * EngineHost.Create, adds rectangles with AddRect, drives grouping, moving, rotating, clipboard,
 * history, z-order, alignment, point editing and arranging through the manager's objects, and
 * checks bounding boxes in Unit.sc. Rectangle selection and arranging finish on another thread, so
 * those tests poll with SpinWait until the result appears or a timeout passes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ScanCanvas.Figure;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using Xunit;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace ScanCanvas.Tests
{
    public class EngineJobsTests
    {
        /// <summary>
        /// Axis-aligned box around the rotated shape, so a 200 x 100 rectangle turned 90 degrees
        /// reads 100 wide and 200 high.
        /// </summary>
        private static Rect Bounds(IScanCanvasObject obj) => obj.ObjFrame.RotatedBounds.Rect;

        [Fact]
        public void GroupAndUngroupTwoShapes()
        {
            var manager = EngineHost.Create();
            var a = EngineHost.AddRect(manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(manager, 200, 0, 100, 100);
            manager.SelectionManager.Select(a, b);

            // The group replaces the two rectangles in the layer, and its box spans from a's left
            // at 0 to b's right at 300.
            var group = manager.GroupImpl.Grouping("group", false);

            Assert.Equal(2, group.Items.Count);
            Assert.Single(manager.LayerManager.Selected.Items.Items);
            Assert.Equal(300, Bounds(group).Width, 6);

            ((ScanCanvas.Group.MultipleObjects)group).Selected = false;
            Assert.Empty(manager.SelectionManager.Items);

            // Ungrouping acts on the selection, so the group is selected alone first.
            manager.SelectionManager.SelectAndClear(group);
            manager.GroupImpl.Ungrouping();

            Assert.Equal(2, manager.LayerManager.Selected.Items.Count);
            Assert.Null(manager.GroupManager.FindGroup(a));
        }

        [Fact]
        public void MoveAndRotate()
        {
            var manager = EngineHost.Create();
            var shape = EngineHost.AddRect(manager, 0, 0, 200, 100);
            manager.SelectionManager.SelectAndClear(shape);

            // From 0,0 the move gives left 50 and top 30, which puts the centre at 150,80.
            manager.SCObjectImpl.MoveBy(50, 30, Unit.sc);
            Assert.Equal(50, Bounds(shape).Left, 6);
            Assert.Equal(30, Bounds(shape).Top, 6);

            // The turn is about the centre: the 200 x 100 box becomes 100 x 200 and the centre X
            // stays at 150.
            manager.SCObjectImpl.RotateForGroup(90);
            Assert.Equal(90, shape.Angle, 6);
            Assert.Equal(100, Bounds(shape).Width, 6);
            Assert.Equal(200, Bounds(shape).Height, 6);
            Assert.Equal(150, Bounds(shape).CenterPoint.X, 6);
        }

        [Fact]
        public void UndoRedoMove()
        {
            var manager = EngineHost.Create();
            var shape = EngineHost.AddRect(manager, 0, 0, 200, 100);
            manager.SelectionManager.SelectAndClear(shape);
            manager.SCObjectImpl.MoveBy(50, 30, Unit.sc);

            // The shape is looked up again by Id, so the check reads whatever object the manager
            // holds for that Id after undo.
            manager.HistoryManager.Undo();
            Assert.Equal(0, Bounds(manager.Find(shape.Id)).Left, 6);

            manager.HistoryManager.Redo();
            Assert.Equal(50, Bounds(manager.Find(shape.Id)).Left, 6);
        }

        [Fact]
        public void CopyPasteDuplicateDelete()
        {
            var manager = EngineHost.Create();
            var shape = EngineHost.AddRect(manager, 0, 0, 100, 100);
            var layer = manager.LayerManager.Selected;
            manager.SelectionManager.SelectAndClear(shape);

            // Paste and Duplicate each add one item, taking the layer from 1 to 2 to 3; Duplicate
            // leaves only the new copy selected, and Erase removes that copy.
            manager.Clipboard.Copy();
            manager.Clipboard.Paste();
            Assert.Equal(2, layer.Items.Count);

            manager.Clipboard.Duplicate();
            Assert.Equal(3, layer.Items.Count);
            var duplicated = manager.SelectionManager.Items.Single();
            Assert.NotEqual(shape.Id, duplicated.Id);
            Assert.Equal(100, Bounds(duplicated).Width, 6);

            manager.Clipboard.Erase();
            Assert.Equal(2, layer.Items.Count);
            Assert.Null(manager.Find(duplicated.Id));
        }

        [Fact]
        public void BringToFrontAndSendToBack()
        {
            var manager = EngineHost.Create();
            var bottom = EngineHost.AddRect(manager, 0, 0, 100, 100);
            var top = EngineHost.AddRect(manager, 50, 50, 100, 100);
            var items = manager.LayerManager.Selected.Items;
            // Index 0 is the front, where the rectangle added last starts; with two items, sending
            // to back puts bottom at index 1.
            Assert.Equal(0, items.IndexOf(top));

            manager.SelectionManager.SelectAndClear(bottom);
            manager.ObjectZIndexImpl.BringToFront();
            Assert.Equal(0, items.IndexOf(bottom));

            manager.ObjectZIndexImpl.SendToBack();
            Assert.Equal(1, items.IndexOf(bottom));
        }

        [Fact]
        public void AlignAndDistributeThreeShapes()
        {
            var manager = EngineHost.Create();
            var a = EngineHost.AddRect(manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(manager, 150, 40, 100, 100);
            var c = EngineHost.AddRect(manager, 600, 80, 100, 100);
            manager.SelectionManager.Select(a, b, c);

            manager.SCObjectImpl.AlignFreeForm(FreeFormAlignment.Position.Top);
            Assert.All(new[] { a, b, c }, f => Assert.Equal(0, Bounds(f).Top, 6));

            // The outer shapes stay, a at left 0 and c at right 700; 700 minus three widths of 100
            // leaves 400, so each gap is 200 and b's left moves from 150 to 300.
            manager.SCObjectImpl.DistributeFreeForm(FreeFormAlignment.Position.Horizontal);
            Assert.Equal(Bounds(b).Left - Bounds(a).Right, Bounds(c).Left - Bounds(b).Right, 6);
            Assert.Equal(0, Bounds(a).Left, 6);
            Assert.Equal(700, Bounds(c).Right, 6);
        }

        [Fact]
        public void SelectByRectangle()
        {
            var manager = EngineHost.Create();
            var inside = EngineHost.AddRect(manager, 0, 0, 1000, 1000);
            var outside = EngineHost.AddRect(manager, 5000, 5000, 1000, 1000);
            // The selection starts empty, so IsSelected below can only come from the drag.
            manager.SelectionManager.Clear();

            // the selector takes points on the selection canvas, which the mat's margin moves off the canvas view
            var select = manager.CanvasManager.CanvasSelect;
            var selector = new NormalSelector(select);
            // The drag from -100,-100 to 1500,1500 covers the 0..1000 square fully and stops far
            // short of the square at 5000.
            selector.Start(manager.CanvasManager.CanvasView.ConvertPointTo(new DoublePoint(-100, -100), select));
            selector.Update(manager.CanvasManager.CanvasView.ConvertPointTo(new DoublePoint(1500, 1500), select));
            // SpinUntil below polls for up to 5000 ms and returns false on timeout, which fails
            // the assert.
            selector.End();

            // the selector hands the result to the UI thread later
            Assert.True(SpinWait.SpinUntil(() => manager.SelectionManager.IsSelected(inside), 5000));
            // Checked only after inside is selected, so the selector's result is in when outside
            // is tested.
            Assert.False(manager.SelectionManager.IsSelected(outside));
        }

        [Fact]
        public void StretchKeepsTheFixedCornerOfARotatedShape()
        {
            var manager = EngineHost.Create();
            var shape = (BaseFreeForm)EngineHost.AddRect(manager, 0, 0, 200, 100);
            shape.Rotate(30);
            // The corner as it lies on the canvas: the unrotated top-left turned 30 degrees about
            // the centre of the unrotated bounds.
            var fixedCorner = shape.Frame.Bounds.TopLeft.RotateAround(30, shape.Frame.Bounds.CenterPoint);

            // With TopLeft fixed, the corner worked out again from the new 400 x 50 bounds must
            // land on the same point, even though the centre moves.
            shape.StretchBySize(400, 50, PointPosition.TopLeft, Unit.sc);

            var after = shape.Frame.Bounds.TopLeft.RotateAround(30, shape.Frame.Bounds.CenterPoint);
            Assert.Equal(400, shape.Width, 6);
            Assert.Equal(50, shape.Height, 6);
            Assert.Equal(fixedCorner.X, after.X, 6);
            Assert.Equal(fixedCorner.Y, after.Y, 6);
        }

        [Fact]
        public void UngroupKeepsWhereTheGroupRotationPutTheShapes()
        {
            var manager = EngineHost.Create();
            var a = EngineHost.AddRect(manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(manager, 200, 0, 100, 100);
            manager.SelectionManager.Select(a, b);
            var group = manager.GroupImpl.Grouping("group", false);
            manager.SelectionManager.SelectAndClear(group);

            // The group box is 0..300 by 0..100 with its centre at 150,50; the 90 degree turn
            // takes a's centre from 50,50 to 150,-50 and b's from 250,50 to 150,150.
            manager.SCObjectImpl.RotateForGroup(90);
            Assert.Equal(-50, a.GetBoundsWithGroup().CenterPoint.Y, 6);

            // After ungrouping, a carries the turn as its own 90 degree angle, and its plain
            // bounds report the turned place.
            manager.GroupImpl.Ungrouping();
            Assert.Equal(90, a.Angle, 6);
            Assert.Equal(150, Bounds(a).CenterPoint.X, 6);
            Assert.Equal(-50, Bounds(a).CenterPoint.Y, 6);
            Assert.Equal(150, Bounds(b).CenterPoint.Y, 6);
        }

        [Fact]
        public void StretchingAGroupStretchesItsShapes()
        {
            var manager = EngineHost.Create();
            var a = EngineHost.AddRect(manager, 0, 0, 100, 100);
            var b = EngineHost.AddRect(manager, 200, 0, 100, 100);
            manager.SelectionManager.Select(a, b);
            var group = manager.GroupImpl.Grouping("group", false);

            // Stretching 300 x 100 to 600 x 200 from TopLeft doubles both ways, so b's span of
            // 200..300 becomes 400..600.
            group.StretchBySize(600, 200, PointPosition.TopLeft, Unit.sc);

            Assert.Equal(600, Bounds(group).Width, 6);
            Assert.Equal(200, Bounds(b).Width, 6);
            Assert.Equal(400, Bounds(b).Left, 6);
        }

        [Fact]
        public void DragMoveAndDragRotate()
        {
            var manager = EngineHost.Create();
            var shape = (BaseFreeForm)EngineHost.AddRect(manager, 0, 0, 200, 100);

            // Within the move the steps add up, 10,0 then 10,5, taking the centre from 100,50 to
            // 120,55; the rotate ends at 90 degrees, not 135, as the 100 x 200 box shows.
            shape.BeginMoving();
            shape.MoveBy(10, 0, Unit.sc);
            shape.MoveBy(10, 5, Unit.sc);
            shape.EndMoving();
            shape.BeginRotate();
            shape.Rotate(45);
            shape.Rotate(90);
            shape.EndRotate();

            var actual = shape.GetFlatten(false).GetBounds();
            Assert.Equal(100, actual.Width, 6);
            Assert.Equal(200, actual.Height, 6);
            Assert.Equal(120, actual.CenterPoint.X, 6);
            Assert.Equal(55, actual.CenterPoint.Y, 6);
        }

        [Fact]
        public void LockedShapeDoesNotMove()
        {
            var manager = EngineHost.Create();
            var shape = EngineHost.AddRect(manager, 0, 0, 100, 100);
            // With Locked set, MoveBy called on the shape itself leaves its left at 0.
            shape.Locked = true;

            shape.MoveBy(40, 40, Unit.sc);

            Assert.Equal(0, Bounds(shape).Left, 6);
        }

        [Fact]
        public void APointAddedInPointEditingCanBeClickedAndMadeACurve()
        {
            var manager = EngineHost.Create();
            var shape = EngineHost.AddRect(manager, 0, 0, 200, 100);
            manager.ElementManager.Select(shape);

            // Inserting adds a point at 100,0, halfway along the 200-wide top edge; Single fails
            // if there is no such point or more than one.
            manager.ElementManager.InsertFreeFormPoint();
            manager.ElementManager.Select(manager.ElementManager.Frame.GetElementPointList().Single(p => p.Coordinate == new DoublePoint(100, 0)));
            manager.SCObjectImpl.SetSegmentType(FreeFormSegmentType.Bezier);

            // The shape's one figure must then hold exactly one Bezier item.
            Assert.Single(shape.Figure.Figures.Figures.Single().Items.OfType<Bezier>());
        }

        [Fact]
        public void AutoArrangeKeepsFormsApartAtTheMatEdge()
        {
            // squares half the mat wide: the second one ends at the mat's right edge
            var mat = EngineHost.Create(CanvasMatType.A4P); // the mat view's canvas, made first: Create sets the engine up anew
            var manager = EngineHost.Create(CanvasMatType.A4P);
            foreach (var at in new[] { 0, 100, 200 })
            {
                // Three 10500 squares offset by 100 overlap, so arranging must move them apart.
                EngineHost.AddRect(manager, at, at, 10500, 10500);
            }
            IList<IMat> mats = null;
            // Arrange reports through ExecuteDone on another thread, so the mats are captured here
            // and polled for up to 10000 ms.
            Global.ArrangeImpl.ExecuteDone += (sender, e) => mats = e.Mats;

            Global.ArrangeImpl.Arrange(manager, manager.CanvasManager.CanvasArea);
            Assert.True(SpinWait.SpinUntil(() => mats != null, 10000));
            // Deploy places the first arranged mat onto the separate mat canvas, whose layer is
            // checked next.
            Global.ArrangeImpl.Deploy(0, mat);

            var placed = mat.LayerManager.Selected.Items.Items.Select(Bounds).ToArray();
            Assert.Equal(3, placed.Length);
            Assert.All(placed, r => Assert.True(manager.CanvasManager.CanvasArea.Contains(r, 1)));
            // Lists every pair with j < i, three pairs for three shapes, that intersects; the
            // tuple of both corners shows which pair failed.
            Assert.Empty(from i in Enumerable.Range(0, 3) from j in Enumerable.Range(0, i) where placed[i].IntersectsWith(placed[j], -1)
                         select (placed[i].Left, placed[i].Top, placed[j].Left, placed[j].Top));
        }
    }
}
