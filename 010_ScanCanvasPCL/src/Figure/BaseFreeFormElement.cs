/*
 * Provides a shared base for free-form figure elements and for scan-canvas objects that sit inside
 * rotatable groups. A free-form element keeps its own path data in `figures`. An interactive
 * rotate, stretch or move first captures a working copy in `tempPathGeometry` through a Begin
 * call. Preview transforms are then set on that copy through `updateTempPathTransform`. End calls
 * and `StretchByRate` write the result back into `figures` by index through
 * `UpdateSegmentsCoordinate`, then drop the copy. `BaseScanCanvasObject` adds angle normalisation,
 * Id-based equality, and static helpers that walk the group chain to combine angles, shift bounds,
 * compute stretch sizes and carry visibility or lock state up to the parent group.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Collections;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure
{
    public abstract class BaseFreeFormElement : CollectableBase, IFigure
    {
        /// <summary>
        /// Pending update entries for this element; being a set, adding the same entry twice keeps
        /// one copy.
        /// </summary>
        protected HashSet<UpdateElement> mElement;
        protected IFreeForm mFreeForm;
        /// <summary>
        /// Registry shared by every instance of every subclass; the constructor adds each new
        /// element and the finalizer removes it, and `AsUIElement` consults it.
        /// </summary>
        protected static List<BaseFreeFormElement> mUIElements = new List<BaseFreeFormElement>();
        /// <summary>
        /// The element's own segment data; bounds, blank checks and `GetFigureGeometry` read it,
        /// and the write-back helpers update its segments in place.
        /// </summary>
        protected PathSegmentCollections figures = new PathSegmentCollections();

        public abstract event SCMouseEventHandler MouseLeftButtonDown;
        public abstract event SCMouseEventHandler MouseLeftButtonUp;
        public abstract event SCMouseEventHandler MouseRightButtonDown;
        public abstract event SCMouseEventHandler MouseRightButtonUp;
        public abstract event SCMouseEventHandler MouseMove;
        public abstract event SCMouseEventHandler MouseEnter;
        public abstract event SCMouseEventHandler MouseLeave;
        public abstract event SCMouseEventHandler MouseDoubleClick;
        public abstract event SCQueryCursorEventHandler SCQueryCursor;
        public abstract event SCKeyEventHandler KeyDown;
        public abstract event SCKeyEventHandler KeyUp;

        protected BaseFreeFormElement(IManager manager)
        {
            SetManager(manager);
            // Registering here is what lets `AsUIElement` return this instance later.
            mUIElements.Add(this);
            mElement = new HashSet<UpdateElement>();
        }

        ~BaseFreeFormElement() => mUIElements.Remove(this);

        public abstract IFigure Clone(IManager manager, bool addToCanvas = true);
        public abstract void Destroy();
        public abstract T GetNativeShape<T>() where T : class;
        public abstract void SetSelectable(bool canSelect);
        public abstract void OnMouseLeftButtonUp(object sender, SCMouseEventArgs e);
        protected abstract IFigure AddFigure(IManager manager);

        public abstract bool IsImage { get; }
        public abstract string Base64Image { get; }
        public abstract string Base64ImageTransformed { get; }
        public abstract string Base64ThumbnailImage { get; }
        public abstract void ClipImage(double x, double y, double w, double h);
        public abstract void CropImage(PathGeometry geo);
        public abstract bool ContainsPoint(DoublePoint pos);

        public virtual double Angle { get; set; }

        public virtual CursorTypes Cursor { get; }

        #region Property

        public HashSet<UpdateElement> Elements
        {
            get { return mElement; }
        }

        /// <summary>
        /// Returns the figure only when it is a registered `BaseFreeFormElement`; any other
        /// `IFigure` casts to null, and null is never in the list because only `this` is ever
        /// added.
        /// </summary>
        public static BaseFreeFormElement AsUIElement(IFigure fig)
        {
            BaseFreeFormElement f = fig as BaseFreeFormElement;
            if (!mUIElements.Contains(f))
                return null;

            return f;
        }

        public virtual long? FillColor { get; set; }
        public virtual double Height { get; set; }
        public IManager Manager { get; private set; }

        public IFreeForm OwnerForm
        {
            get { return mFreeForm; }
            set { mFreeForm = value; }
        }

        public virtual long StrokeColor { get; set; }
        public virtual long StrokeThickness { get; set; }
        public virtual FigureType Type { get; }
        public virtual bool Visible { get; set; }
        public virtual double Width { get; set; }
        public virtual int ZIndex { get; set; }
        public virtual bool Transparency { get; set; }

        public virtual double StrokeMiterLimit { get; set; }

        public virtual double[] StrokeDashArray
        {
            get;
            set;
        }

        public bool Locked { get; set; }
        #endregion

        #region Public Function

        /// <summary>
        /// Each call notifies the canvas manager's state-changed list, even when the set already
        /// held the entry; with no manager the notification is skipped.
        /// </summary>
        public void AddElement(UpdateElement Elem)
        {
            mElement.Add(Elem);
            this.Manager?.CanvasManager.AddStateChangedItem(this);
        }

        public void ClearElement()
        {
            mElement.Clear();
        }

        public void RemoveElement(UpdateElement Elem)
        {
            mElement.Remove(Elem);
        }

        /// <summary>
        /// Self-assignment runs the virtual `ZIndex` setter again, so a subclass setter can
        /// re-apply its current value.
        /// </summary>
        public void ResetZIndex()
        {
            ZIndex = ZIndex;
        }

        public virtual void SetGeometryData(PathGeometry pathGeometry, FillRule fillRule)
        {
        }

        public void SetManager(IManager manager)
        {
            this.Manager = manager;
        }

        /// <summary>
        /// `MathNet`'s `Dense(rows, cols, array)` reads the array column by column. The resulting
        /// matrix is therefore [m11 m21 offsetX; m12 m22 offsetY; 0 0 1], with the offsets in the
        /// third column.
        /// </summary>
        public virtual void ApplyMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            var matrix = Matrix<double>.Build.Dense(3, 3, new double[]
            {
                m11, m12, 0,
                m21, m22, 0,
                offsetX, offsetY, 1});
            figures.TransformBy(matrix);
        }

        public virtual void SetMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY, bool dpiAware = true)
        {
        }

        public virtual void UpdateToActualFigure(double angle, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
        }

        public virtual Rect GetActualBounds()
        {
            return ActualFigures.GetBounds();
        }

        /// <summary>
        /// Default is the identity: m11 = m22 = 1, with no shear and no offset.
        /// </summary>
        public virtual Tuple<double, double, double, double, double, double> GetMatrixValue()
        {
            return Tuple.Create(1d, 0d, 0d, 1d, 0d, 0d);
        }

        public virtual PathSegmentCollections Figures
        {
            get { return figures; }
        }

        public virtual PathSegmentCollections ActualFigures
        {
            // `OwnerForm` must be a `BaseFreeForm`; otherwise the as-cast yields null and the call
            // throws.
            get { return (PathSegmentCollections)(this.OwnerForm as BaseFreeForm).GetActualPathGeometry(); }
        }

        public virtual Rect GetBounds()
        {
            // An element with no figures reports an empty `Rect` instead of asking the collection
            // for bounds.
            if (this.Figures.Count == 0)
                return new Rect();
            return figures.GetBounds();
        }

        public virtual void Rotate(double angle, DoublePoint centerPoint)
        {
            this.figures.Rotate(angle, centerPoint);
        }

        /// <summary>
        /// Only changes the preview copy, so `BeginRotate` must have filled `tempPathGeometry`
        /// first; the stored figures stay untouched until a write-back.
        /// </summary>
        public virtual void RotateBy(bool isRotating, double rotatedAngle, DoublePoint centerPoint)
        {
            if (isRotating)
            {
                this.updateTempPathTransform(new RotateTransform(rotatedAngle, centerPoint.X, centerPoint.Y));
            }
        }

        /// <summary>
        /// Blank means the collection holds no figures at all, whatever the segments would have
        /// drawn.
        /// </summary>
        public virtual bool IsBlank()
        {
            return figures.Figures.Count == 0;
        }

        #endregion

        #region Geometry

        /// <summary>
        /// Working copy used during a drag; it is null outside Begin/End pairs, and
        /// `updateTempPathTransform` needs it non-null.
        /// </summary>
        protected PathGeometry tempPathGeometry;
        /// <summary>
        /// Optional second geometry that receives the same preview transforms as the working copy.
        /// </summary>
        protected PathGeometry perforatingGeometry;

        protected bool IgnoreEvent
        {
            // True, meaning mouse handling should be skipped, when the select tool is off, the
            // element manager is active, or the text-object canvas is not waiting.
            get { return !Manager.ToolManager.ToolIsSelect || Manager.ElementManager.IsActive() || !Manager.TextObjectCanvasManager.IsWaitingState; }
        }

        /// <summary>
        /// With any drag flag set, this returns the current working copy unchanged. Otherwise it
        /// builds a fresh geometry from `figures` and sets rotations on it. Each nonzero group
        /// angle replaces the earlier `Transform`, so the outermost nonzero one wins. Example:
        /// owner at 30°, parent group at 0°, grandparent at 45° ends with a 45° rotation about the
        /// grandparent's centre.
        /// </summary>
        public virtual PathGeometry GetActualPathGeometry(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            if (isStretching || isMoving || isRotating)
                return tempPathGeometry;

            PathGeometry geo = this.GetFigureGeometry();
            // The owner's rotation is pivoted on the caller's centre point; `OwnerForm` must be
            // set here.
            if (this.OwnerForm.Angle != 0)
                geo.Transform = new RotateTransform(this.OwnerForm.Angle, centerPoint.X, centerPoint.Y);

            var obj = Manager.GroupManager.FindMultipleObjects(scanCanvasObject);
            while (obj != null)
            {
                if (obj.Angle != 0)
                {
                    centerPoint = obj.CenterPoint;
                    geo.Transform = new RotateTransform(obj.Angle, centerPoint.X, centerPoint.Y);
                }

                obj = Manager.GroupManager.FindMultipleObjects(obj);
            }

            return geo;
        }

        /// <summary>
        /// Duplicates in the input are collapsed once, and the same set is handed to every figure
        /// collection.
        /// </summary>
        public virtual void InsertSegment(IEnumerable<IFreeFormSegment> segments)
        {
            var segSet = new HashSet<IFreeFormSegment>(segments);
            foreach (var collection in this.Figures.Figures)
                collection.InsertSegment(segSet);
        }

        /// <summary>
        /// In this base only the figures are restored, by taking the restore data's collection
        /// reference; the angle argument is not used here.
        /// </summary>
        public virtual void ChangeAngleAndFigures(double angle, IRestoreData restoreData)
        {
            figures = restoreData.Figures;
        }

        public virtual PathGeometry GetFigureGeometry()
        {
            return new PathGeometry(this.figures.Figures);
        }

        public virtual void UpdateSegmentsCoordinate(PathGeometry geometry, ChangePropOperation op)
        {
            UpdateSegmentsCoordinate(figures, geometry);
        }

        /// <summary>
        /// Copies segment data by position: figure i and segment j of the target take their values
        /// from the same indices of `geometry`. The loops run over the target's counts, so
        /// `geometry` must have at least as many figures and segments.
        /// </summary>
        private static void UpdateSegmentsCoordinate(PathSegmentCollections figures, PathGeometry geometry)
        {
            for (int i = 0; i < figures.Figures.Count; i++)
            {
                var dest = figures.Figures[i];
                var orign = geometry.Figures[i];
                for (int j = 0; j < dest.Count; j++)
                {
                    var seg = dest.Items[j];
                    seg.Assign(orign.Segments[j]);
                }
            }
        }

        /// <summary>
        /// A null input clears the perforating geometry. Outside a drag, or when none exists yet, a
        /// new one is built from the input's figures. Otherwise the input's segments receive the
        /// coordinates of the existing perforating geometry.
        /// </summary>
        public virtual void UpdatePerforating(PathSegmentCollections geo)
        {
            if (geo == null)
            {
                perforatingGeometry = null;
                return;
            }

            if (tempPathGeometry == null || perforatingGeometry == null)
                perforatingGeometry = new PathGeometry(geo.Figures);
            else
                UpdateSegmentsCoordinate(geo, perforatingGeometry);
        }

        /// <summary>
        /// Replaces rather than composes the `Transform` on both geometries, so successive calls do
        /// not accumulate; each new transform overrides the previous one.
        /// </summary>
        protected void updateTempPathTransform(Transform transform)
        {
            this.tempPathGeometry.Transform = transform;
            if (this.perforatingGeometry != null)
                perforatingGeometry.Transform = transform;
        }

        //Rotate
        public virtual void BeginRotate(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            // Captures the working copy that `RotateBy` later transforms; `EndRotate` only
            // discards it, with no write-back into `figures`.
            tempPathGeometry = GetActualPathGeometry(isRotating, isStretching, isMoving, centerPoint, scanCanvasObject);
        }

        public virtual void EndRotate()
        {
            tempPathGeometry = null;
        }

        //Stretch
        public virtual void BeginStretch(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            // Captures the working copy that `StretchByRate` and `InnerMoveBy` use while
            // stretching.
            tempPathGeometry = GetActualPathGeometry(isRotating, isStretching, isMoving, centerPoint, scanCanvasObject);
        }

        public virtual void EndStretch()
        {
            tempPathGeometry = null;
        }

        /// <summary>
        /// Writes the working copy's segments back into `figures` before discarding it.
        /// </summary>
        public virtual void EndStretch(double rotationAngle, DoublePoint center)
        {
            UpdateSegmentsCoordinate(tempPathGeometry, ChangePropOperation.Stretch);
            tempPathGeometry = null;
        }

        //Move
        public virtual void BeginMoving(bool isRotating, bool isStretching, bool isMoving, DoublePoint centerPoint, IScanCanvasObject scanCanvasObject)
        {
            // The starting top-left is stored so `EndMoving` can measure how far the preview
            // travelled.
            tempPathGeometry = GetActualPathGeometry(isRotating, isStretching, isMoving, centerPoint, scanCanvasObject);
            // Top-left of the working copy when the move begins.
            pointBeginMoving = tempPathGeometry.GetBounds().TopLeft;
        }

        public virtual void EndMoving()
        {
            // The move is the shift of the top-left corner. Example: start (10, 20) and end (35,
            // 5) give a translation of (25, -15), which is applied to a fresh geometry of
            // `figures` and written back.
            DoublePoint newPoint = tempPathGeometry.GetBounds().TopLeft;
            var geo = GetFigureGeometry();
            geo.Transform = new TranslateTransform(newPoint.X - pointBeginMoving.X, newPoint.Y - pointBeginMoving.Y);
            UpdateSegmentsCoordinate(geo, ChangePropOperation.Move);
            tempPathGeometry = null;
        }

        private DoublePoint pointBeginMoving;

        //move by (dx, dy)
        public virtual void InnerMoveBy(double dx, double dy, UnitConverter.Unit unit, bool isStretching, bool isMoving)
        {
            // Offsets are converted to canvas units before building the translation.
            double x = UnitConverter.ToSC(dx, unit), y = UnitConverter.ToSC(dy, unit);
            var transform = new TranslateTransform(x, y);

            // During a move only the preview shifts; `EndMoving` commits the displacement later.
            if (isMoving)
            {
                updateTempPathTransform(transform);
                return;
            }

            // While stretching, the preview shifts and execution falls through, so the stored
            // figures are also moved at once.
            if (isStretching)
            {
                updateTempPathTransform(transform);
            }

            var geo = GetFigureGeometry();
            geo.Transform = transform;
            UpdateSegmentsCoordinate(geo, ChangePropOperation.Move);
        }

        public virtual void StretchByRate(double scaleX, double scaleY, DoublePoint fixPoint, double rotationAngle)
        {
            // The pivot is the centre of the working copy's bounds, taken before any transform is
            // set here.
            DoublePoint center = tempPathGeometry.GetBounds().CenterPoint;
            // The fixed point is rotated back by the angle so the scale runs in the shape's
            // unrotated frame.
            var transformFixPoint = rotationAngle == 0 ? fixPoint : fixPoint.RotateAround(-rotationAngle, center);

            // Each `updateTempPathTransform` overwrites the previous one, so the write-back below
            // sees the scale transform as the one in force, and the rotation set afterwards only
            // affects the preview.
            if (rotationAngle != 0)
            {
                updateTempPathTransform(new RotateTransform(-rotationAngle, center.X, center.Y));
            }
            this.updateTempPathTransform(new ScaleTransform(scaleX, scaleY, transformFixPoint.X, transformFixPoint.Y));
            this.UpdateSegmentsCoordinate(this.tempPathGeometry, ChangePropOperation.Stretch);
            if (rotationAngle != 0)
            {
                updateTempPathTransform(new RotateTransform(rotationAngle, center.X, center.Y));
            }
        }

        public virtual void StretchByRate(double scaleX, double scaleY, bool isStretching, PointPosition pos, DoublePoint oldPoint)
        {
            if (isStretching)
            {
                // Same unrotate, scale and write-back, re-rotate sequence as the other overload,
                // but the pivot is the old point.
                var center = tempPathGeometry.GetBounds().CenterPoint;

                if (OwnerForm.Angle != 0)
                   this.updateTempPathTransform(new RotateTransform(-OwnerForm.Angle, center.X, center.Y));

                this.updateTempPathTransform(new ScaleTransform(scaleX, scaleY, oldPoint.X, oldPoint.Y));
                this.UpdateSegmentsCoordinate(tempPathGeometry, ChangePropOperation.Stretch);
                // The centre is recomputed after the write-back, so the re-rotation pivots on the
                // stretched shape.
                center = tempPathGeometry.GetBounds().CenterPoint;
 
                if (OwnerForm.Angle != 0)
                    this.updateTempPathTransform(new RotateTransform(OwnerForm.Angle, center.X, center.Y));
            }
            else
            {
                // Outside a drag, the scale is built on a fresh geometry of `figures` and
                // committed directly.
                var geo = GetFigureGeometry();
                geo.Transform = new ScaleTransform(scaleX, scaleY, oldPoint.X, oldPoint.Y);
                UpdateSegmentsCoordinate(geo, ChangePropOperation.Stretch);
            }
        }
        #endregion
    }

    public class BaseScanCanvasObject : CollectableBase
    {
        /// <summary>
        /// Smallest size magnitude that the stretch calculations will return for a dragged side.
        /// </summary>
        public const double MinSize = 0.1;

        #region Angle
        private double _angle;

        /// <summary>
        /// the rotated angle
        /// </summary>
        public double Angle
        {
            get
            {
                return _angle;
            }

            set
            {
                this.SetAngle(value);
            }
        }

        /// <summary>
        /// `%` keeps the sign, so 370 becomes 10 and -370 becomes -10; values are not forced into
        /// 0..360.
        /// </summary>
        protected virtual void SetAngle(double value)
        {
            _angle = value % 360;
        }
        #endregion

        /// <summary>
        /// Two objects are equal when the other is an `IScanCanvasObject` with the same `Id`; other
        /// types fall back to the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is IScanCanvasObject other))
                return base.Equals(obj);
            return this.Id == other.Id;
        }

        /// <summary>
        /// Hashes the same `Id` that `Equals` compares, so equal objects share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public IManager Manager { get; protected set; }

        public ILayer ParentLayer { get; set; }

        protected static void HideParentGroup(IManager manager, IScanCanvasObject obj)
        {
            // A group is hidden only if it is visible now and its own check finds every child
            // hidden.
            IGroup group = manager.GroupManager.FindGroup(obj);
            if (group == null) return;

            if (group.Visible) group.HideIfAllChildrenHide();
        }

        protected static void ShowParentGroup(IManager manager, IScanCanvasObject obj)
        {
            // Showing any child makes its direct group visible; null-conditional, so an ungrouped
            // object is a no-op.
            manager.GroupManager.FindGroup(obj)?.SetVisibleOnly(true);
        }

        protected static void ChangeParentVisible(IManager manager, IScanCanvasObject obj, bool visible)
        {
            if (visible)
            {
                ShowParentGroup(manager, obj);
            }
            else
            {
                HideParentGroup(manager, obj);
            }
        }

        /// <summary>
        /// Adds the angle of each enclosing group to the object's own angle. The first lookup uses
        /// `FindMultipleObjects` and later steps use `FindGroup`. Example: 30 + 100 + 250 = 380,
        /// which is returned as 20.
        /// </summary>
        protected static double GetAngleWithGroup(IScanCanvasObject obj, IGroupManager groupManager, double thisAngle)
        {
            double globalAngle = thisAngle;

            var group = groupManager.FindMultipleObjects(obj);
            while (group != null)
            {
                globalAngle += group.Angle;
                group = groupManager.FindGroup(group);
            }

            return globalAngle % 360;
        }

        /// <summary>
        /// Only the centre is rotated through each enclosing group's angle about that group's
        /// centre. The rectangle is then shifted by how far the centre moved, keeping its width and
        /// height.
        /// </summary>
        protected static Rect GetBoundsWithGroup(IScanCanvasObject obj, Rect bounds, IGroupManager groupManager)
        {
            var originalCenterPoint = bounds.CenterPoint;
            var newCenterPoint = originalCenterPoint;

            var group = groupManager.FindMultipleObjects(obj);
            while (group != null)
            {
                newCenterPoint = newCenterPoint.RotateAround(group.Angle, group.CenterPoint);
                group = groupManager.FindMultipleObjects(group);
            }

            return new Rect(
                bounds.Left + newCenterPoint.X - originalCenterPoint.X,
                bounds.Top + newCenterPoint.Y - originalCenterPoint.Y,
                bounds.Width, bounds.Height);
        }

        /// <summary>
        /// `x` and `y` are the wanted centre; half the size is subtracted to get the top-left.
        /// Example: x = 100 in canvas units with width 40 moves the left edge to 80.
        /// </summary>
        protected static void MoveByCentralCoordinate(IScanCanvasObject obj, Rect bounds, double x, double y, UnitConverter.Unit unit)
        {
            var x1 = UnitConverter.ToSC(x, unit) - bounds.Width / 2;
            var y1 = UnitConverter.ToSC(y, unit) - bounds.Height / 2;

            obj.Move(x1, y1, UnitConverter.Unit.sc);
        }

        /// <summary>
        /// The signs follow the dragged handle. For left or top handles the size is x2 - x1 or y2 -
        /// y1, and for right or bottom handles x1 - x2 or y1 - y2. Corner handles go to the
        /// ratio-aware overload, and side handles change one dimension only.
        /// </summary>
        protected static DoubleSize CalcSizeWhenMoveSelectionPointTo(double x1, double y1, double x2, double y2, PointPosition position, Rect bounds, bool canStrechWidth, bool canStrechHeight)
        {
            switch (position)
            {
                case PointPosition.TopLeft:
                    {
                        var width = x2 - x1;
                        var height = y2 - y1;
                        return CalcSizeWhenMoveSelectionPointTo(bounds, width, height, canStrechWidth, canStrechHeight);
                    }
                case PointPosition.TopRight:
                    {
                        var width = x1 - x2;
                        var height = y2 - y1;
                        return CalcSizeWhenMoveSelectionPointTo(bounds, width, height, canStrechWidth, canStrechHeight);
                    }
                case PointPosition.BottomLeft:
                    {
                        var width = x2 - x1;
                        var height = y1 - y2;
                        return CalcSizeWhenMoveSelectionPointTo(bounds, width, height, canStrechWidth, canStrechHeight);
                    }
                case PointPosition.BottomRight:
                    {
                        var width = x1 - x2;
                        var height = y1 - y2;
                        return CalcSizeWhenMoveSelectionPointTo(bounds, width, height, canStrechWidth, canStrechHeight);
                    }
                case PointPosition.CenterLeft:
                    {
                        var width = x2 - x1;
                        // A magnitude below `MinSize` is replaced by a positive `MinSize`, so a
                        // tiny negative width also becomes +0.1.
                        if (Math.Abs(width) < MinSize)
                            width = MinSize;
                        return new DoubleSize(width, bounds.Height);
                    }
                case PointPosition.CenterRight:
                    {
                        var width = x1 - x2;
                        if (Math.Abs(width) < MinSize)
                            width = MinSize;
                        return new DoubleSize(width, bounds.Height);
                    }
                case PointPosition.TopCenter:
                    {
                        var height = y2 - y1;
                        if (Math.Abs(height) < MinSize)
                            height = MinSize;
                        return new DoubleSize(bounds.Width, height);
                    }
                case PointPosition.BottomCenter:
                    {
                        var height = y1 - y2;
                        if (Math.Abs(height) < MinSize)
                            height = MinSize;
                        return new DoubleSize(bounds.Width, height);
                    }
                default:
                    // Any position outside the eight handles throws.
                    throw new InvalidOperationException("Position not found");
            }
        }

        private static DoubleSize CalcSizeWhenMoveSelectionPointTo(Rect bounds, double width, double height, bool canStrechWidth, bool canStrechHeight)
        {
            // Checked first: when width is locked, height follows the drag even if height is
            // locked too.
            if (!canStrechWidth)
            {
                if (Math.Abs(height) < MinSize)
                    height = MinSize;
                return new DoubleSize(bounds.Width, height);
            }
            else if (!canStrechHeight)
            {
                if (Math.Abs(width) < MinSize)
                    width = MinSize;
                return new DoubleSize(width, bounds.Height);
            }
            else
            {
                // With both dimensions stretchable, the height follows the width at the original
                // aspect. Example: bounds 200×100 and width 50 give height 25; zero-width bounds
                // give ratio 0 and height 0.
                if (Math.Abs(width) < MinSize)
                    width = MinSize;

                var ratio = bounds.Width == 0 ? 0 : bounds.Height / bounds.Width;
                height = width * ratio;
                return new DoubleSize(width, height);
            }
        }

        //lock

        private static void UnlockParentGroup(IGroupManager groupManager, IScanCanvasObject obj)
        {
            // Unlocking a child always unlocks its direct group, when that group is locked.
            IGroup group = groupManager.FindGroup(obj);
            if (group == null) return;

            if (group.Locked) group.SetLockedOnly(false);

        }

        private static void LockParentGroup(IGroupManager groupManager, IScanCanvasObject obj)
        {
            // Locking a child locks its direct group only if the group's own check finds every
            // child locked.
            IGroup group = groupManager.FindGroup(obj);
            if (group == null) return;

            if (!group.Locked) group.LockIfAllChildrenAreLocked();
        }

        /// <summary>
        /// Routes to lock or unlock of the direct parent group; only one level is handled here.
        /// </summary>
        protected static void ChangeParentLocked(IGroupManager groupManager, IScanCanvasObject obj, bool locked)
        {
            if (locked)
            {
                LockParentGroup(groupManager, obj);
            }
            else
            {
                UnlockParentGroup(groupManager, obj);
            }
        }
    }
}
