/*
 * Acts as the temporary group that stands for the current selection and forwards edits to the
 * selected objects. Each edit first sends a preview message that listeners can veto. Geometric
 * edits then clear the cached frame and apply the change: to nothing when the group is empty,
 * directly to the one item when only one is selected, and through the multiple-object base
 * otherwise. Afterwards a change-property message names the kind of change. Drag moves are
 * bracketed by BeginDragDropMoving and EndDragDropMoving, which set the IsMoving flag that MoveBy
 * reads.
 */
using ScanCanvas.DragDrop;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using System.Linq;
using System.Runtime.Serialization;
using static ScanCanvas.Figure.LineProperty;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Group
{
    /// <summary>
    /// 一時グループを表わすグループ
    /// </summary>
    public class SelectionGroup : MultipleObjects, ISelectionGroup
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        public SelectionGroup(IGroupManager owner, string name)
            : base(owner, name, false)
        {
            // The creation message goes out through Post, while the change messages below use
            // Send.
            Owner.Owner.MessageCenter.Post(new GroupMessage_Create(this));
            this.ForceSetId(0); // ForceSetID is used so that it wont be in the ObjectManager
        }

        public override void Rotate(double angle)
        {
            // A vetoed edit returns before touching the cache or sending a change message.
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Rotate))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            // A single item rotates by its own rules; only two or more items rotate as a unit
            // through MultipleObjects.
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    Items[0].Rotate(angle);
                    break;
                default:
                    base.Rotate(angle);
                    break;
            }
            // The change message is sent even when the group is empty and nothing rotated.
            PostChangeProperty(ChangePropOperation.Rotate);
        }

        /// <summary>
        /// サブアイテムを削除する
        /// </summary>
        /// <param name="obj"></param>
        public override void Remove(IScanCanvasObject obj)
        {
            base.Remove(obj);
        }

        public override void Clear()
        {
            // Child angles are reset and items moved to the parent while the list still holds
            // them; base.Clear empties it afterwards.
            ResetChildrenAngle();
            MoveItemsToParent();
            base.Clear();
        }

        public override void StretchBySize(double width, double height, PointPosition pos, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Stretch))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    // The single item receives the original unit; only the X and Y variants
                    // convert beforehand.
                    Items[0].StretchBySize(width, height, pos, unit);
                    break;
                default:
                    base.StretchBySize(width, height, pos, unit);
                    break;
            }
            PostChangeProperty(ChangePropOperation.Stretch);
        }

        public void StretchBySizeX(double width, PointPosition pos, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Stretch))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    // The width is converted to sc units once and the current height is kept,
                    // taken from the single item's bounds or the group's. This is why Unit.sc is
                    // passed on.
                    Items[0].StretchBySize(UnitConverter.ToSC(width, unit), Items[0].ObjFrame.Bounds.Height, pos, Unit.sc);
                    break;
                default:
                    base.StretchBySize(UnitConverter.ToSC(width, unit), ObjFrame.Bounds.Height, pos, Unit.sc);
                    break;
            }
            PostChangeProperty(ChangePropOperation.Stretch);
        }

        public void StretchBySizeY(double height, PointPosition pos, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Stretch))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    // Mirror of StretchBySizeX: the height is converted to sc units and the
                    // current width is kept.
                    Items[0].StretchBySize(Items[0].ObjFrame.Bounds.Width, UnitConverter.ToSC(height, unit), pos, Unit.sc);
                    break;
                default:
                    base.StretchBySize(ObjFrame.Bounds.Width, UnitConverter.ToSC(height, unit), pos, Unit.sc);
                    break;
            }
            PostChangeProperty(ChangePropOperation.Stretch);
        }

        public override void StretchByRate(double scaleX, double scaleY, PointPosition pos)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Stretch))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    Items[0].StretchByRate(scaleX, scaleY, pos);
                    break;
                default:
                    base.StretchByRate(scaleX, scaleY, pos);
                    break;
            }
            PostChangeProperty(ChangePropOperation.Stretch);
        }

        /// <summary>
        /// Update without moving
        /// </summary>
        public void UpdateItems()
        {
            // A zero move changes no position but still goes through the preview check, the drag
            // redraw and the Move change message.
            MoveBy(0, 0, Unit.sc);
        }

        public void Init()
        {
            this.Angle = 0;
        }

        bool CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation op)
        {
            // Result starts as true and is read back after Send, so the change proceeds unless a
            // listener sets it to false.
            var m = new SCObjectMessage_PreviewChangeProperty(this, op);
            m.Result = true;
            Owner.Owner.MessageCenter.Send(m);
            return m.Result;
        }

        public void PostChangeProperty(ChangePropOperation op)
        {
            // Edits end here with a ChangePropOperation describing them: Move, Rotate, Stretch or
            // Other.
            Owner.Owner.MessageCenter.Send(new SelectionGroupMessage_ChangeProperty(op));
        }

        public override void SetFillColor(long color)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            // Property setters skip the count dispatch and apply the value to every item, whether
            // there are none, one or many.
            foreach (IScanCanvasObject item in Items.Items)
            {
                item.SetFillColor(color);
            }
            PostChangeProperty(ChangePropOperation.Other);
        }

        public override void SetStrokeColor(long color)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            foreach (IScanCanvasObject item in Items.Items)
            {
                item.SetStrokeColor(color);
            }
            PostChangeProperty(ChangePropOperation.Other);
        }

        public override void SetStrokeThickness(double thickness, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            // The thickness and unit are passed on unconverted, so each item does its own
            // conversion.
            foreach (IScanCanvasObject item in Items.Items)
            {
                item.SetStrokeThickness(thickness, unit);
            }
            PostChangeProperty(ChangePropOperation.Other);
        }

        public override void SetPierceSpacing(double spacing, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            foreach (IScanCanvasObject item in Items.Items)
            {
                item.SetPierceSpacing(spacing, unit);
            }
            PostChangeProperty(ChangePropOperation.Other);
        }

        public override void SetLineCutDraw(CutDrawType cutDraw)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            foreach (IScanCanvasObject item in Items.Items)
            {
                item.SetLineCutDraw(cutDraw);
            }
            PostChangeProperty(ChangePropOperation.Other);
        }

        public override void SetLineType(LineType line)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            foreach (IScanCanvasObject item in Items.Items)
            {
                item.SetLineType(line);
            }
            PostChangeProperty(ChangePropOperation.Other);
        }
        public override void MoveBy(double dx, double dy, Unit unit)
        {
            // Moves are checked under the PropertyChange operation.
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            base.MoveBy(dx, dy, unit);
            // During a drag, the figure is refreshed on each step.
            if (this.IsMoving)
            {
                SendUpdateFigure(this);
            }
            PostChangeProperty(ChangePropOperation.Move);
        }

        /// <summary>
        /// True between BeginDragDropMoving and EndDragDropMoving. Both methods check it, so
        /// repeated begins or ends do nothing.
        /// </summary>
        bool IsMoving;
        public void BeginDragDropMoving()
        {
            if (IsMoving)
            {
                return; // DragDropItemsAdorner depend on SelectionGroup#IsMoving
            }
            IsMoving = true;
            BeginMoving();
        }

        public void EndDragDropMoving()
        {
            if (!IsMoving)
            {
                return;
            }
            IsMoving = false;
            EndMoving(); // end move
        }

        public override void MoveX(double x, Unit unit)
        {
            // The x value is converted to sc units and the current top is kept, so only the
            // horizontal position changes.
            double px = UnitConverter.ToSC(x, unit);
            // top to y
            Move(px, this.BoundsForMove().Top, Unit.sc);
        }

        public override void MoveY(double y, Unit unit)
        {
            // Likewise keeps the current left and changes only the vertical position.
            double py = UnitConverter.ToSC(y, unit);
            // left to x
            Move(this.BoundsForMove().Left, py, Unit.sc);
        }

        /// <summary>
        /// move to the position of top-left
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="unit"></param>
        public override void Move(double x, double y, Unit unit)
        {
            // Moves by the difference from the current top-left. With bounds starting at (10, 20),
            // Move(15, 20, sc) calls MoveBy(5, 0).
            var p = BoundsForMove().GetPoint(PointPosition.TopLeft);
            var dx = UnitConverter.ToSC(x, unit) - p.X;
            var dy = UnitConverter.ToSC(y, unit) - p.Y;
            MoveBy(dx, dy, Unit.sc);
        }

        public Rect BoundsForMove()
        {
            // A single item's own bounds are used, matching the operations that forward to that
            // item alone.
            return Items.Count == 1 ?
                Items.Items[0].ObjFrame.Bounds :
                ObjFrame.Bounds;
        }

        public void MoveAll(double x, double y, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            // Each item is moved to the same coordinates on its own, rather than the group moving
            // as one block.
            foreach (IScanCanvasObject obj in Items.Items)
            {
                obj.Move(x, y, unit);
            }
            PostChangeProperty(ChangePropOperation.Move);
        }

        public void MoveAllByCentralCoordinate(double x, double y, Unit unit)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.PropertyChange))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            // This iterates the selection manager's items rather than this group's Items.
            foreach (IScanCanvasObject item in this.Manager.SelectionManager.Items)
            {
                item.MoveByCentralCoordinate(x, y, unit);
            }
            PostChangeProperty(ChangePropOperation.Move);
        }

        public void FlipHorizontalAll()
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Rotate))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            var center = ObjFrame.Bounds.CenterPoint;
            // As with Rotate, a single item flips by its own rules and several items flip as one
            // group.
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    Items[0].FlipHorizontal();
                    break;
                default:
                    FlipHorizontal();
                    break;
            }
            // Cleared again after flipping, so the next read sees the flipped bounds.
            this.ObjFrame.ClearCache();
            PostChangeProperty(ChangePropOperation.Rotate);
        }

        public void FlipVerticalAll()
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Rotate))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            switch (Items.Count)
            {
                case 0:
                    break;
                case 1:
                    Items[0].FlipVertical();
                    break;
                default:
                    FlipVertical();
                    break;
            }
            PostChangeProperty(ChangePropOperation.Rotate);
        }

        /// <summary>
        /// 整列
        /// </summary>
        public void AlignFreeForm(FreeFormAlignment.Position pos)
        {
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Rotate))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            var items = this.Manager.SelectionManager.Items;
            // Child angles are reset before FreeFormAlignment measures the items; then the same
            // items are reselected and the selection is refreshed.
            ResetChildrenAngle();
            FreeFormAlignment ffa = new FreeFormAlignment(items);
            ffa.Align(pos);
            this.Manager.SelectionManager.Select(items.ToArray());
            this.Manager.SelectionManager.Update(items);
            PostChangeProperty(ChangePropOperation.Rotate);
        }

        /// <summary>
        /// 均等配置
        /// </summary>
        public void DistributeFreeForm(FreeFormAlignment.Position pos, double? spacing)
        {
            // Distribution uses the same veto operation, angle reset and reselection as
            // AlignFreeForm.
            if (!this.CanPreviewChange(SCObjectMessage_PreviewChangeProperty.Operation.Rotate))
            {
                return;
            }
            this.ObjFrame.ClearCache();
            var items = this.Manager.SelectionManager.Items;
            ResetChildrenAngle();
            FreeFormAlignment fa = new FreeFormAlignment(items);
            // The spacing is passed through as given, and a null value is left to
            // FreeFormAlignment to interpret.
            fa.Distribute(pos, spacing);
            this.Manager.SelectionManager.Select(items.ToArray());
            this.Manager.SelectionManager.Update(items);
            PostChangeProperty(ChangePropOperation.Rotate);
        }
    }
}
