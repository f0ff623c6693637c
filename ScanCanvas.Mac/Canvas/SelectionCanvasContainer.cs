/*
 * Builds the selection layer and the topmost drag layer on top of CanvasContainer, along with the
 * rubber-band rectangle and the size tooltip shown while resizing. Selection frames are
 * collections of parts, each owning a native view. Adding or removing a frame adds or removes the
 * view of each non-null part, using a 0,0 offset. ResizeToolTip keeps a list of text producers
 * that are re-run each time it is shown or moved, and places the field just below and to the right
 * of the mouse. After BeginDrag, TopCanvasContainer captures the mouse and feeds moves to the drag
 * action until a left button release or EndDrag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.DragDrop;
using ScanCanvas.InputDevices;
using ScanCanvas.Selection;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// 選択枠・節点・範囲選択の矩形を載せる層（画面のピクセル単位）
    /// </summary>
    public class SelectionCanvasContainer : CanvasContainer, ISelectionCanvasContainer
    {
        /// <summary>
        /// Init must run before the color properties are used, because they dereference this field.
        /// </summary>
        private SelectingRect mSelectingRect;

        public IResizeToolTip ResizeToolTip { get; private set; }

        public ISelectingRect SelectingRect => mSelectingRect;

        public long SelectingBorderColor
        {
            // Colors are exchanged as long values and converted to and from NSColor directly on
            // the rectangle's shape.
            get { return Util.FromNSColor(mSelectingRect.Shape.Stroke); }
            set { mSelectingRect.Shape.Stroke = value.ToNSColor(); }
        }

        public long SelectingAreaColor
        {
            get { return Util.FromNSColor(mSelectingRect.Shape.Fill); }
            set { mSelectingRect.Shape.Fill = value.ToNSColor(); }
        }

        public bool EnableSelection { get; set; } = true;

        public void Init()
        {
            mSelectingRect = new SelectingRect();
            ResizeToolTip = new ResizeToolTip(this);
        }

        private void AddShapes(IEnumerable<INativeShapeOwner> parts)
        {
            // Null entries in the parts list are skipped.
            foreach (var part in parts.Where(p => p != null))
            {
                AddShape(part.NativeShape, 0, 0);
            }
        }

        private void RemoveShapes(IEnumerable<INativeShapeOwner> parts)
        {
            foreach (var part in parts.Where(p => p != null))
            {
                RemoveShape(part.NativeShape);
            }
        }

        public void Add(IUISelectionFrame frame)
        {
            AddShapes(((UISelectionFrame)frame).Parts);
        }

        public void Remove(IUISelectionFrame frame)
        {
            RemoveShapes(((UISelectionFrame)frame).Parts);
        }

        public void Add(IUIFreeFormElementFrame frame)
        {
            AddShapes(((UIFreeFormElementFrame)frame).Parts);
        }

        public void Remove(IUIFreeFormElementFrame frame)
        {
            var uiFrame = (UIFreeFormElementFrame)frame;
            RemoveShapes(uiFrame.Parts);
            // Besides removing the views, this empties the frame's point, control-line and
            // selected-line lists.
            uiFrame.Points.Clear();
            uiFrame.ControlLines.Clear();
            uiFrame.SelectedLines.Clear();
        }

        public void Add(IUIFreeFormSelectedLine line)
        {
            AddShape(((INativeShapeOwner)line).NativeShape, 0, 0);
        }

        public void Remove(IUIFreeFormSelectedLine line)
        {
            RemoveShape(((INativeShapeOwner)line).NativeShape);
        }

        public void VisibleSelector()
        {
            // The canvas view and this layer are shown or hidden together.
            Owner.CanvasView.Show();
            Show();
        }

        public void HiddenSelector()
        {
            Owner.CanvasView.Hide();
            Hide();
        }
    }

    /// <summary>
    /// 範囲選択の矩形
    /// </summary>
    public class SelectingRect : ISelectingRect
    {
        internal SCLShapeView Shape { get; } = new SCLShapeView
        {
            Stroke = CanvasManager.CANVAS_SELECTING_LINE.ToNSColor(),
            Fill = CanvasManager.CANVAS_SELECTING_FILL.ToNSColor(),
        };

        private double mWidth, mHeight;

        public object NativeShape => Shape;

        public void SetSize(double width, double height)
        {
            mWidth = width;
            mHeight = height;
            // The path starts at (0,0) because the shape's position comes from its Frame origin,
            // not from the path.
            Shape.Path = new Rect(0, 0, width, height).ToSKPath();
        }

        /// <summary>
        /// Position comes from the view's frame and size from the last SetSize call; before SetSize
        /// the size is 0 x 0.
        /// </summary>
        public Rect Bounds => new Rect((double)Shape.Frame.X, (double)Shape.Frame.Y, mWidth, mHeight);
    }

    /// <summary>
    /// 拡大縮小中にマウスの横に出す寸法
    /// </summary>
    public class ResizeToolTip : IResizeToolTip
    {
        private readonly PanelWrapper mCanvas;
        private readonly NSTextField mToolTip = new NSTextField { Editable = false, Bordered = false, DrawsBackground = true };
        private readonly List<Func<string>> mTexts = new List<Func<string>>();
        /// <summary>
        /// Default colors, stored as long values and applied through ToNSColor in the constructor.
        /// </summary>
        private long mBackground = 0xFFFFD966;
        private long mForeground = 0xFFFFFFFF;

        public ResizeToolTip(PanelWrapper canvas)
        {
            mCanvas = canvas;
            mToolTip.BackgroundColor = mBackground.ToNSColor();
            mToolTip.TextColor = mForeground.ToNSColor();
        }

        public bool IsVisible { get; set; }

        public long Background
        {
            get { return mBackground; }
            set { mBackground = value; mToolTip.BackgroundColor = value.ToNSColor(); }
        }

        public long Foreground
        {
            get { return mForeground; }
            set { mForeground = value; mToolTip.TextColor = value.ToNSColor(); }
        }

        private CGPoint Position
        {
            get
            {
                var p = MouseDevice.LocationIn(mCanvas.View);
                // Offsets the field 8 units right and down from the mouse; the view is flipped, so
                // +Y is downward.
                return new CGPoint(p.X + 8, p.Y + 8);
            }
        }

        public void AddText(Func<string> text)
        {
            mTexts.Add(text);
            // The text is rebuilt on every AddText, even while the tooltip is not visible.
            UpdateText();
        }

        public void Clear()
        {
            // Empties the producers and the text but leaves the field in place; Remove takes it
            // off the canvas.
            mTexts.Clear();
            mToolTip.StringValue = string.Empty;
        }

        private void UpdateText()
        {
            // Each producer is called at this moment, and their results are joined with newlines
            // in the order they were added.
            mToolTip.StringValue = string.Join("\n", mTexts.Select(t => t()));
        }

        public void Show()
        {
            // When IsVisible is false, Show and Update do nothing, but Remove still removes the
            // field.
            if (IsVisible)
            {
                UpdateText();
                mCanvas.AddShape(mToolTip, (double)Position.X, (double)Position.Y);
            }
        }

        public void Update()
        {
            if (IsVisible)
            {
                UpdateText();
                mCanvas.MoveShape(mToolTip, (double)Position.X, (double)Position.Y);
            }
        }

        public void Remove()
        {
            mCanvas.RemoveShape(mToolTip);
        }
    }

    /// <summary>
    /// ドラッグ中の図形・選択枠の移動を受ける最前面の層。ドラッグの間マウスをキャプチャする
    /// </summary>
    public class TopCanvasContainer : CanvasContainer, ITopCanvasContainer
    {
        private IDragDropAction mAction;
        private double mLastX, mLastY;

        public bool Dragging { get; private set; }

        public TopCanvasDragType DragType { get; private set; }

        public void BeginDrag(double x, double y, IDragDropAction dragDropAction, TopCanvasDragType type)
        {
            mAction = dragDropAction;
            DragType = type;
            mLastX = x;
            mLastY = y;
            Dragging = true;
            // mLastX and mLastY seed the first delta, so the first move reports its distance from
            // the drag start; the action is told before the mouse is captured.
            dragDropAction.OnDragBegin(x, y);
            MouseDevice.Capture(View);
        }

        public void EndDrag()
        {
            // Repeated calls are ignored, so a mouse-up and an explicit EndDrag cannot end the
            // same drag twice.
            if (!Dragging) { return; }
            Dragging = false;
            MouseDevice.Release(View);
            // State is reset before OnDragEnd runs, so the callback sees Dragging as false and
            // mAction as null.
            var action = mAction;
            mAction = null;
            DragType = TopCanvasDragType.None;
            action.OnDragEnd();
        }

        protected override bool OnMouse(NSEvent e)
        {
            if (!Dragging)
            {
                return base.OnMouse(e);
            }
            // The event position is converted into canvas coordinates through the engine's mouse
            // args.
            var p = MouseDevice.CreateMouseArgs(Owner.Owner, View, e).CanvasPosition;
            switch (e.Type)
            {
                case NSEventType.LeftMouseDragged:
                case NSEventType.MouseMoved:
                    // Reports the position and the change since the last event. Example: moving
                    // from (10,20) to (13,18) gives deltas of 3 and -2.
                    mAction.OnMouseMove(p.X, p.Y, p.X - mLastX, p.Y - mLastY);
                    mLastX = p.X;
                    mLastY = p.Y;
                    break;
                case NSEventType.LeftMouseUp:
                    EndDrag();
                    break;
            }
            // While dragging, returns true for every event type, including types the switch
            // ignores.
            return true;
        }
    }
}
