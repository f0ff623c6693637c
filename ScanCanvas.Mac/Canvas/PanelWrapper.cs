/*
 * Wraps each canvas layer's NSView for the engine. PanelWrapper handles size, scale, background
 * colour and shape subviews, and turns AppKit mouse events into engine events. GridPanel stacks
 * the layers inside the scroll content, grows to fit the largest scaled layer and places each
 * layer. CanvasContainer adds a figure list that follows the figure views. Changing Width, Height
 * or Scale calls Layout, which looks up the superview's grid in a static map and re-arranges every
 * layer. Init must run before other members, because most of them read View.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.Collections;
using ScanCanvas.Figure;
using ScanCanvas.InputDevices;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// キャンバスの一層（SCLFlippedView）のラッパー。大きさ・表示倍率・背景色・図形の追加とマウスイベント
    /// </summary>
    public class PanelWrapper : IPanelWrapper, IShapeOperatorCanvas
    {
        /// <summary>
        /// The display scale. Place applies it only to layers that have both Width and Height set.
        /// </summary>
        private double mScale = 1;
        /// <summary>
        /// Stays null until set. Once both sizes are set, the layer keeps that logical size and is
        /// centred in the grid; otherwise it takes the grid's full size.
        /// </summary>
        private double? mWidth;
        private double? mHeight;
        /// <summary>
        /// Press state for each button, so OnMouse can reject a repeated down or an up with no
        /// matching down.
        /// </summary>
        private bool MouseLeftButtonPressed;
        private bool MouseRightButtonPressed;

        private ICanvasManager mOwner;

        public ICanvasManager Owner
        {
            get { return mOwner; }
            set
            {
                // Setting Owner also passes the manager to an SCLMainView, so the figure layer's
                // view sees the same owner.
                mOwner = value;
                var main = View as SCLMainView;
                if (main != null) main.Owner = value;
            }
        }

        public SCLFlippedView View { get; private set; }

        public long Color
        {
            // Reports 0xff000000 when the view has no background colour.
            get { return View.Background == null ? 0xff000000L : Util.FromNSColor(View.Background); }
            set { View.Background = value.ToNSColor(); ColorChanged(); }
        }

        #region position

        public DoublePoint ScreenPos => View.Frame.Location.ToDoublePoint();

        public DoublePoint Pos
        {
            get
            {
                // Gives the offset, in unscaled units, that centres this layer in the canvas root.
                // For example, a root width of 1000 at Scale 2 with Width 300 gives X = (500 -
                // 300) / 2 = 100. The offset is zero when there is no owner or no CanvasSpacer.
                return Owner?.CanvasSpacer == null
                    ? new DoublePoint()
                    : new DoublePoint(
                          (Owner.CanvasRoot.Width / Scale - Width) / 2,
                          (Owner.CanvasRoot.Height / Scale - Height) / 2);
            }
        }

        public double X => Pos.X;
        public double Y => Pos.Y;

        /// <summary>
        /// 幅（未設定なら親いっぱい）
        /// </summary>
        public double Width
        {
            // Falls back to the view's bounds, which Place sets to the grid size for unsized
            // layers.
            get { return mWidth ?? (double)View.Bounds.Width; }
            // Each setter re-arranges the whole grid. Setting Width and then Height arranges
            // twice, and the layer keeps filling the grid until both are set.
            set { mWidth = value; Layout(); }
        }

        public double Height
        {
            get { return mHeight ?? (double)View.Bounds.Height; }
            set { mHeight = value; Layout(); }
        }

        /// <summary>
        /// True only when both values are set; one value alone is ignored by Place and Arrange.
        /// </summary>
        internal bool Sized => mWidth.HasValue && mHeight.HasValue;

        public double Scale
        {
            get { return mScale; }
            set
            {
                // Layout runs first, so when the view sits in a grid, ScaleChanged runs after the
                // frame has been recomputed.
                mScale = value;
                Layout();
                ScaleChanged();
            }
        }

        #endregion

        public bool MouseInMe => Global.NativeOperator.HitTestMouse(View);

        #region event
        public event SCSizeChangedHandler SizeChanged;
        public event SCMouseEventHandler MouseMove;
        public event SCMouseEventHandler MouseDoubleClick;
        public event SCMouseEventHandler MouseLeftButtonDown;
        public event SCMouseEventHandler MouseLeftButtonUp;
        public event SCMouseEventHandler MouseRightButtonDown;
        public event SCMouseEventHandler MouseRightButtonUp;
        public event SCMouseEventHandler MouseEnter;
        public event SCMouseEventHandler MouseLeave;
        #endregion

        /// <summary>
        /// The parameterless constructor serves CanvasCreator's new T(), which is followed by Init;
        /// this one attaches the view at once.
        /// </summary>
        public PanelWrapper(SCLFlippedView view)
        {
            Init(view);
        }

        public PanelWrapper()
        {
        }

        public void AddBehavior(object behavior)
        {
        }

        /// <summary>
        /// A subclass returns false to leave View.MouseHandler unset, so its layer raises no mouse
        /// events.
        /// </summary>
        protected virtual bool NeedEvent() { return true; }

        public virtual void Init(object obj)
        {
            // An argument that is not an SCLFlippedView is ignored, and View stays as it was (null
            // on a fresh wrapper).
            var view = obj as SCLFlippedView;
            if (view == null) { return; }
            View = view;
            View.HitsWithoutBackground = false;
            if (NeedEvent())
            {
                View.MouseHandler = OnMouse;
            }
        }

        public bool IsEquals(object obj)
        {
            // Compares by reference with the native view, not with another wrapper.
            return View == obj;
        }

        public void Update()
        {
            View.NeedsDisplay = true;
        }

        protected virtual void ColorChanged() { }

        protected virtual void ScaleChanged() { }

        /// <summary>
        /// 親（グリッド）の中に並べ直す
        /// </summary>
        protected void Layout()
        {
            // A view that has no superview yet is not arranged; a stored size takes effect at the
            // next Arrange.
            if (View.Superview != null)
            {
                // Of gives null when the superview is not a registered grid view, for example for
                // a layer placed directly on Root.
                GridPanel.Of(View.Superview)?.Arrange();
            }
        }

        /// <summary>
        /// グリッドの大きさに合わせて置く：大きさのある層は表示倍率をかけて中央に、ない層はいっぱいに
        /// </summary>
        internal void Place(CGSize gridSize)
        {
            // The old size is read before the frame changes, so RaiseSizeChanged can compare
            // against it.
            var old = new DoubleSize(Width, Height);
            if (Sized)
            {
                // The frame is the scaled size centred in the grid, while Bounds keeps the logical
                // size, so drawing coordinates ignore the scale. For example, a 800x600 grid with
                // a 300x200 layer at Scale 2 gives frame (100, 100, 600, 400) and bounds 300x200.
                var w = mWidth.Value * mScale;
                var h = mHeight.Value * mScale;
                View.Frame = new CGRect((gridSize.Width - w) / 2, (gridSize.Height - h) / 2, w, h);
                View.Bounds = new CGRect(0, 0, mWidth.Value, mHeight.Value);
            }
            else
            {
                // An unsized layer fills the grid one to one, so its Width and Height become the
                // grid size.
                View.Frame = new CGRect(CGPoint.Empty, gridSize);
                View.Bounds = new CGRect(CGPoint.Empty, gridSize);
            }
            RaiseSizeChanged(old);
        }

        protected void RaiseSizeChanged(DoubleSize old)
        {
            var now = new DoubleSize(Width, Height);
            // SizeChanged fires only on a real change, and its flags tell which dimension changed.
            if (old.W != now.W || old.H != now.H)
            {
                SizeChanged?.Invoke(this, new SCSizeChangedArgs(old.W != now.W, old.H != now.H, old, now));
            }
        }

        #region add/move/remove

        public void MoveShape(object obj, double x, double y)
        {
            var shape = obj as NSView;
            if (shape == null) { return; }
            shape.SetFrameOrigin(new CGPoint(x, y));
            Update();
        }

        public void AddShape(object obj, double x, double y)
        {
            var shape = obj as NSView;
            if (shape == null) { return; }
            // The view is added only if it is not already a child here, so a repeated AddShape
            // just moves it.
            if (shape.Superview != View)
            {
                View.AddSubview(shape);
            }
            MoveShape(shape, x, y);
        }

        public void RemoveShape(object obj)
        {
            var shape = obj as NSView;
            // A view that belongs to another layer is left alone.
            if (shape == null || shape.Superview != View) { return; }
            shape.RemoveFromSuperview();
            Update();
        }

        /// <summary>
        /// New wrappers are built on each enumeration, and only SCLShapeView children are included.
        /// </summary>
        public IEnumerable<IShapeWrapper> Shapes => View.Subviews.OfType<SCLShapeView>().Select(s => new ShapeWrapper(s));

        #endregion

        #region event

        /// <summary>
        /// ビューのマウスイベントをエンジンのイベントに（処理済みなら true）
        /// </summary>
        protected virtual bool OnMouse(NSEvent e)
        {
            var args = MouseDevice.CreateMouseArgs(Owner?.Owner, View, e);
            switch (e.Type)
            {
                case NSEventType.LeftMouseDown:
                    // A second down while the button is held is rejected. When ClickCount is 2,
                    // MouseDoubleClick is raised instead of MouseLeftButtonDown, but the button is
                    // still marked pressed, so its up raises MouseLeftButtonUp.
                    if (MouseLeftButtonPressed) { return false; }
                    if (e.ClickCount == 2) MouseDoubleClick?.Invoke(this, args);
                    else MouseLeftButtonDown?.Invoke(this, args);
                    MouseLeftButtonPressed = true;
                    break;
                case NSEventType.LeftMouseUp:
                    // An up with no down recorded on this layer is not handled.
                    if (!MouseLeftButtonPressed) { return false; }
                    MouseLeftButtonPressed = false;
                    MouseLeftButtonUp?.Invoke(this, args);
                    break;
                case NSEventType.RightMouseDown:
                    if (MouseRightButtonPressed) { return false; }
                    MouseRightButtonDown?.Invoke(this, args);
                    MouseRightButtonPressed = true;
                    break;
                case NSEventType.RightMouseUp:
                    if (!MouseRightButtonPressed) { return false; }
                    MouseRightButtonPressed = false;
                    MouseRightButtonUp?.Invoke(this, args);
                    break;
                // Left drags and plain moves both raise MouseMove. Right drags and other event
                // types raise nothing and just return args.Handled.
                case NSEventType.LeftMouseDragged:
                case NSEventType.MouseMoved:
                    MouseMove?.Invoke(this, args);
                    break;
                case NSEventType.MouseEntered:
                    MouseEnter?.Invoke(this, args);
                    break;
                case NSEventType.MouseExited:
                    MouseLeave?.Invoke(this, args);
                    break;
            }
            return args.Handled;
        }

        #endregion

        public void Hide()
        {
            View.Hidden = true;
        }

        public void Show()
        {
            View.Hidden = false;
        }

        /// <summary>
        /// 自分の座標の点を relativeTo の座標に
        /// </summary>
        public DoublePoint ConvertPointTo(DoublePoint point, IPanelWrapper relativeTo)
        {
            // When the target is not a PanelWrapper, the point is returned unchanged. AppKit's
            // conversion includes any bounds scaling that Place set on sized layers.
            var other = (relativeTo as PanelWrapper)?.View;
            if (other == null) { return point; }
            return other.ConvertPointFromView(point.ToCGPoint(), View).ToDoublePoint();
        }
    }

    /// <summary>
    /// 各層を重ねるグリッド（スクロールの中身）。層を並べ、キャンバスのカーソルを決める
    /// </summary>
    public class GridPanel : PanelWrapper, IGridPanel
    {
        /// <summary>
        /// Maps a grid view to its wrapper, so Layout can find a layer's grid from its superview.
        /// Entries are only ever added, so each registered grid stays referenced.
        /// </summary>
        private static readonly Dictionary<NSView, GridPanel> grids = new Dictionary<NSView, GridPanel>();

        public GridPanel(SCLFlippedView grid) : base(grid)
        {
            // Registering in the constructor makes Of work as soon as the grid exists; a later
            // grid on the same view replaces the entry.
            grids[grid] = this;
        }

        internal static GridPanel Of(NSView view)
        {
            GridPanel grid;
            return grids.TryGetValue(view, out grid) ? grid : null;
        }

        internal List<PanelWrapper> Panels { get; } = new List<PanelWrapper>();

        public void SetCursor(CursorTypes cursorType)
        {
            Global.InputDevices.Mouse.UserCursor.Assign(cursorType, View, false);
        }

        /// <summary>
        /// 見えている範囲と、倍率をかけた各層のうち大きい方に広げ、各層を置き直す
        /// </summary>
        internal void Arrange()
        {
            // The visible size comes from the clip view when the grid is a scroll document view,
            // and otherwise from the grid's own frame.
            var clip = View.Superview as NSClipView;
            var visible = clip?.Frame.Size ?? View.Frame.Size;
            nfloat w = visible.Width, h = visible.Height;
            // The grid grows to the largest scaled, sized layer but never shrinks below the
            // visible area. For example, a visible 800x600 with one 300x200 layer at Scale 4 gives
            // a 1200x800 grid.
            foreach (var panel in Panels.Where(p => p.Sized))
            {
                w = (nfloat)Math.Max((double)w, panel.Width * panel.Scale);
                h = (nfloat)Math.Max((double)h, panel.Height * panel.Scale);
            }
            var old = new DoubleSize(Width, Height);
            View.Frame = new CGRect(CGPoint.Empty, new CGSize(w, h));
            View.Bounds = new CGRect(0, 0, w, h);
            // Every panel, sized or not, is placed after the grid frame is set, so unsized layers
            // take the new full size.
            foreach (var panel in Panels)
            {
                panel.Place(View.Frame.Size);
            }
            // The grid raises its own SizeChanged after its layers have raised theirs.
            RaiseSizeChanged(old);
        }
    }

    /// <summary>
    /// 図形(IFigure)を載せる層
    /// </summary>
    public class CanvasContainer : PanelWrapper, ICanvasContainer
    {
        /// <summary>
        /// Figures kept in TopIsLast order. The list is created in Init, so it is null until a view
        /// has been attached.
        /// </summary>
        private Collections<IFigure> mItems;

        /// <summary>
        /// Read from the manager's owner, not from mItems, so Owner must be set.
        /// </summary>
        public CollectionOrder Order => Owner.Owner.Order;

        public IList<IFigure> Items => mItems.Items;

        public IFigure this[int index] => Items[index];

        public CanvasContainer(SCLFlippedView view) : base(view)
        {
        }

        public CanvasContainer()
        {
        }

        public override void Init(object obj)
        {
            base.Init(obj);
            mItems = new Collections<IFigure>(CollectionOrder.TopIsLast);
        }

        public bool IsValid(int index)
        {
            return index > -1 && index < Items.Count;
        }

        public int Add(IFigure item)
        {
            // Every figure is added to the list, and a figure with a UI element also has its
            // native view added to this layer.
            var figure = BaseFreeFormElement.AsUIElement(item) as SCUIElement;
            if (figure != null)
            {
                // View changes go through the owner's UIContext, while mItems is updated on the
                // calling thread.
                Owner.Owner.UIContext.Invoke(() =>
                {
                    // UNDOしていたものが消失しないように、未追加の場合のみ追加
                    if (figure.NativeShape.Superview != View)
                    {
                        View.AddSubview(figure.NativeShape);
                    }
                });
            }
            return mItems.Add(item);
        }

        public void Remove(int Id)
        {
            // If Find returns null, Remove ignores it.
            Remove(Find(Id));
        }

        public void Remove(IFigure item)
        {
            if (item == null) { return; }
            var figure = BaseFreeFormElement.AsUIElement(item) as SCUIElement;
            if (figure != null)
            {
                // The view is detached through the UI context, then the figure leaves the list.
                Owner.Owner.UIContext.Invoke(() => figure.NativeShape.RemoveFromSuperview());
                mItems.Remove(item);
            }
        }

        public IFigure Find(int Id)
        {
            return mItems.Find(Id);
        }

        public void Clear()
        {
            while (mItems.Items.Count > 0)
                Remove(mItems.Items[0]);

            mItems.Clear();
        }
    }

    /// <summary>
    /// 層の図形の包み（Tag 付き）
    /// </summary>
    class ShapeWrapper : IShapeWrapper
    {
        private readonly SCLShapeView mShape;

        public ShapeWrapper(SCLShapeView shape)
        {
            mShape = shape;
        }

        public object NativeShape => mShape;

        public object Tag
        {
            // This reads and writes the shape view's own Tag, so the value is shared by every
            // wrapper of the same view.
            get { return mShape.Tag; }
            set { mShape.Tag = value; }
        }
    }

    public static class PanelWrapperExtensions
    {
        /// <summary>
        /// 層のビュー
        /// </summary>
        public static T GetContainer<T>(this IPanelWrapper panel) where T : NSView
        {
            // Gives null when the panel is not a PanelWrapper or its view is not a T.
            return (panel as PanelWrapper)?.View as T;
        }
    }
}
