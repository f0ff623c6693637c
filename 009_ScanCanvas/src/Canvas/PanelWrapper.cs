/*
 * Wraps a WPF Panel so the program works with it through its own interfaces: size, centered
 * position, background color, layout scale, shape placement and mouse events. Init must run with a
 * Panel before most members are used. The Panel constructor does this, while the parameterless one
 * leaves it to the caller. Two press flags pair each button-down with a single button-up. When the
 * mouse enters, leaves or loses capture while a flag is still set, a synthetic button-up is raised
 * so listeners can finish the gesture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using ScanCanvas.Structures;
using System.Windows.Interactivity;
using System.Windows.Controls;
using static ScanCanvas.Global;
using System.Windows.Shapes;
using ScanCanvas.Tool;
using Microsoft.Win32;
using ScanCanvas.Text;
using System.Windows.Media.Effects;
using ScanCanvas.InputDevices;
using ScanCanvas.Misc;
using ScanCanvas.ImageTrace;
using Point = System.Windows.Point;
using MouseButton = System.Windows.Input.MouseButton;
using GdiInkCanvas = System.Windows.Controls.InkCanvas;
using GdiInkCanvasEditingMode = System.Windows.Controls.InkCanvasEditingMode;

namespace ScanCanvas.Canvas
{
    public class PanelWrapper : IPanelWrapper, IShapeOperatorCanvas
    {
        private double mScale;
        private Panel mContainer;
        /// <summary>
        /// Each flag is set by a button-down and cleared by the matching up. A repeated down is
        /// ignored, and an up with no prior down is dropped.
        /// </summary>
        private bool MouseLeftButtonPressed;
        private bool MouseRightButtonPressed;
        public ICanvasManager Owner
        {
            get;
            set;
        }
        public long Color
        {
            get
            {
                SolidColorBrush brush = mContainer.Background as SolidColorBrush;
                // A background that is not a SolidColorBrush, including none, reads as 0xFF000000.
                // Otherwise the brush color goes through Util.FromWinColor.
                return (long)(brush==null ? UInt32.MaxValue & 0xff000000L : Util.FromWinColor(brush.Color));
            }
            set
            { mContainer.Background = Util.ToBrush(value);  ColorChanged(); }
        }

        #region position

        public DoublePoint ScreenPos
        {
            get
            {
                // This is the offset of the panel's origin from its parent's origin, in screen
                // coordinates. With the panel at screen (300, 200) and the parent at (100, 50),
                // the result is (200, 150). A parent that is not a UIElement gives (0, 0).
                var parent = mContainer.Parent as UIElement;
                if (parent == null) { return new DoublePoint(); }

                try
                {
                    Point synP = new Point();
                    var mP = mContainer.PointToScreen(synP);
                    var pP = parent.PointToScreen(synP);
                    var x = mP.X - pP.X;
                    var y = mP.Y - pP.Y;
                    return new DoublePoint(x, y);
                }
                catch (InvalidOperationException)
                {
                    // PointToScreen throws InvalidOperationException when the element is not
                    // connected to a presentation source. TranslatePoint is tried next, and (0, 0)
                    // is the last resort.
                    try { return Util.ToDoublePoint(mContainer.TranslatePoint(new Point(), parent)); }
                    catch (InvalidOperationException) { return new DoublePoint(); }
                }
            }
        }
        
        public DoublePoint Pos
        {
            get
            {
                // Centers the panel in the root. The root size is divided by Scale, the panel size
                // is subtracted and the remainder halved. With a root 1000 wide, Scale 2 and Width
                // 300, X is (500 - 300) / 2 = 100. Without a CanvasSpacer the result is (0, 0).
                return Owner.CanvasSpacer == null
                    ? new DoublePoint()
                    : new DoublePoint(
                          (Owner.CanvasRoot.Width / Scale - Width) / 2,
                          (Owner.CanvasRoot.Height / Scale - Height) / 2);
            }
        }
        public double X { get { return Pos.X; } }
        public double Y { get { return Pos.Y; } }
        /// <summary>
        /// The getter reads ActualWidth from the last layout while the setter writes the requested
        /// Width, so a new value shows only after layout runs. Height behaves the same.
        /// </summary>
        public double Width
        {
            get { return mContainer.ActualWidth; }
            set { mContainer.Width = value; }
        }
        public double Height
        {
            get { return mContainer.ActualHeight; }
            set { mContainer.Height = value; }
        }
        public double Scale
        {
            get { return mScale; }
            // The scale is applied as a LayoutTransform, so it takes part in measure and arrange.
            // Layout is brought up to date before the ScaleChanged hook runs.
            set
            {
                mScale = value;
                mContainer.LayoutTransform = new ScaleTransform(mScale, mScale);
                Update();
                ScaleChanged();
            }
        }
        #endregion
        /// <summary>
        /// The hit test on the wrapped panel is delegated to Global.NativeOperator.
        /// </summary>
        public bool MouseInMe { get { return Global.NativeOperator.HitTestMouse(Container); } }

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

        public Panel Container
        {
            get { return mContainer; }
        }
        public PanelWrapper(Panel canvas)
        {
            // Init is virtual, so a subclass override runs here as well.
            Init(canvas);
        }
        public PanelWrapper()
        {
        }

        public event SCMouseEventHandler InkCanvasMouseLeftButtonUp;

        /// <summary>
        /// ラッパードメソッドの生成.
        /// </summary>
        public void OperateRawControl(OperateRawControlDelegate rawControlOperator)
        {
            // Hands the raw Panel to the delegate for operations the wrapper does not expose.
            rawControlOperator(mContainer);
        }

        /// <summary>
        /// ビヘイビアの追加.
        /// </summary>
        public void AddBehavior(object behavior)
        {
            // Objects that are not an Interactivity Behavior are ignored.
            var bvr = behavior as Behavior;
            if (bvr != null)
                Interaction.GetBehaviors(mContainer).Add(bvr);
        }

        /// <summary>
        /// A subclass can return false to leave the panel's events unhooked, and then none of the
        /// size or mouse events here are raised.
        /// </summary>
        protected virtual bool NeedEvent() /*イベントが必要かどうか*/{ return true; }

        public virtual void Init(object obj)
        {
            var canvas = obj as Panel;
            // A non-Panel argument leaves the wrapper without a container.
            if (canvas == null) { return; }
            mContainer = canvas;
            mScale = 1;
            if (NeedEvent())
            {
                mContainer.SizeChanged += Canvas_SizeChanged;
                mContainer.MouseMove += Canvas_MouseMove;
                mContainer.MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
                mContainer.MouseLeftButtonUp += Canvas_MouseLeftButtonUp;
                mContainer.MouseRightButtonDown += Canvas_MouseRightButtonDown;
                mContainer.MouseRightButtonUp += Canvas_MouseRightButtonUp;
                mContainer.MouseEnter += Canvas_MouseEnter;
                mContainer.MouseLeave += Canvas_MouseLeave;
                // Lost capture is hooked so a press that ends outside the panel still gets closed.
                mContainer.LostMouseCapture += Canvas_LostMouseCapture;
            }
        }

        public DoublePoint ConvertPointTo(DoublePoint point, IPanelWrapper relativeTo)
        {
            // relativeTo must be a PanelWrapper, because any other implementation makes this cast
            // throw InvalidCastException.
            return mContainer.TranslatePoint(point.ToWinPoint(), ((PanelWrapper)relativeTo).Container).ToDoublePoint();
        }

        public IEnumerable<IShapeWrapper> Shapes
        {
            // Only Shape children are listed, and each is wrapped anew on every enumeration. Other
            // child elements are skipped.
            get { return mContainer.Children.OfType<Shape>().Select(shape => new ShapeWrapper(shape)); }
        }

        public bool IsEquals(object obj)
        {
            // Compares by reference with the wrapped panel, not with another wrapper.
            return mContainer == obj;
        }

        public void Update()
        {
            mContainer.UpdateLayout();//無効化された内容が、再レイアウトされます。
        }

        #region subsidiary : event
        /// <summary>
        /// 色が変更された場合のイベント.
        /// </summary>
        protected virtual void ColorChanged() { }

        /// <summary>
        /// 拡縮度が変更された場合のイベント.
        /// </summary>
        protected virtual void ScaleChanged() { }

        #endregion
        #region add/move/remove
        /// <summary>
        /// 図形の表示位置の変更.
        /// </summary>
        public void MoveShape(object obj, double x, double y)
        {
            var shape = obj as UIElement;
            if (shape == null) { return; }
            // Canvas.Left/Top take effect only when the container is a Canvas.
            if (!(shape is Line))//Line以外で使用するのはこのロジック。Line描画にはelementの座標移動が必要。
            {
                System.Windows.Controls.Canvas.SetLeft(shape, x);
                System.Windows.Controls.Canvas.SetTop(shape, y);
            }
        }

        /// <summary>
        /// 図形を画面に追加する.
        /// </summary>
        public void AddShape(object obj, double x, double y)
        {
            var shape = obj as UIElement;
            if (shape == null) { return; }
            // A shape already on the panel is neither added again nor moved.
            if (Container.Children.IndexOf(shape) > -1) { return; }
            Container.Children.Add(shape);
            MoveShape(shape, x, y);
        }

        /// <summary>
        /// 図形を画面から削除する.
        /// </summary>
        public void RemoveShape(object obj)
        {
            var shape = obj as UIElement;
            if (shape == null) { return; }
            if (Container.Children.IndexOf(shape) > -1)
            {
                // A removed shape leaves with its position reset to (0, 0), and if it is a Shape,
                // its size set to 1 by 1. An element not on the panel is not touched.
                MoveShape(shape, 0, 0);
                Container.Children.Remove(shape);
                var sp = shape as Shape;

                if (sp != null)
                {
                    sp.Width = 1;
                    sp.Height = 1;
                }
            }
        }

        #endregion
        #region event
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies the WPF size change into the program's own argument type, previous and new
            // sizes included.
            if (SizeChanged != null)
                SizeChanged(this, new SCSizeChangedArgs(e.WidthChanged, e.HeightChanged, new DoubleSize(e.PreviousSize.Width, e.PreviousSize.Height), new DoubleSize(e.NewSize.Width, e.NewSize.Height)));
        }

        /// <summary>
        /// マウスボタンの押下状態が残っている場合、ボタンアップを発生させて取り消す.
        /// </summary>
        private void CheckMouseState()
        {
            //--- コントロールからマウスが外れた場合、初回はクリック中の処理を取り消します。
            if (MouseLeftButtonPressed)
            {
                // The synthetic MouseUp is raised on the panel itself, and WPF turns it into
                // MouseLeftButtonUp. Canvas_MouseLeftButtonUp then notifies listeners and clears
                // the flag. The right-button case below works the same way.
                mContainer.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                {
                    RoutedEvent = Mouse.MouseUpEvent,
                    Source = mContainer
                });
            }

            //右クリックも念のため
            if (MouseRightButtonPressed)
            {
                mContainer.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Right)
                {
                    RoutedEvent = Mouse.MouseUpEvent,
                    Source = mContainer
                });
            }
        }

        private void Canvas_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // The press state is closed first. An active ToolInputPath is then ended, but only
            // while the owner reports capturing.
            CheckMouseState();
            //--- コントロールを外れた場合、ToolInputPath状態の終了処理を行ないます。
            if (Owner.Capturing && Owner.Owner.ToolManager.Current is ToolInputPath)
            {
                Owner.Owner.ToolManager.Current.End();
            }
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);
            //イベントの呼び出し
            if (this.MouseMove != null)
                this.MouseMove(this, SCMouse);
            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // An up with no down seen on this panel, such as a press that began elsewhere, raises
            // nothing.
            if (!MouseLeftButtonPressed) { return; }

            //マウスデバイスに作成の委託.
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);
            //イベントの呼び出し
            if (this.MouseLeftButtonUp != null)
                this.MouseLeftButtonUp(this, SCMouse);

            // The ink-canvas listeners get the same argument object after the ordinary ones, so a
            // Handled set by either is what is copied to e.
            if (this.InkCanvasMouseLeftButtonUp != null)
                this.InkCanvasMouseLeftButtonUp(this, SCMouse);

            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;

            // The flag is cleared even when a listener marks the event handled.
            MouseLeftButtonPressed = false;
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While the left button is marked pressed, further downs raise nothing until an up
            // clears the flag.
            if (MouseLeftButtonPressed) { return; }

            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);

            //イベントの呼び出し
            if (e.ClickCount == 2)
            {
                // ClickCount 2 raises only MouseDoubleClick. The first click of the pair went out
                // earlier as an ordinary down and up.
                if (this.MouseDoubleClick != null)
                    this.MouseDoubleClick(this, SCMouse);
            }
            else
            {
                if (this.MouseLeftButtonDown != null)
                    this.MouseLeftButtonDown(this, SCMouse);
            }

            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;

            // The flag is set after the listeners run, including after a double click.
            MouseLeftButtonPressed = true;
        }

        private void Canvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right-button handling mirrors the left one, without double-click detection.
            if (MouseRightButtonPressed) { return; }

            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);

            //イベントの呼び出し
            if (this.MouseRightButtonDown != null)
                this.MouseRightButtonDown(this, SCMouse);

            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;

            MouseRightButtonPressed = true;
        }

        private void Canvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!MouseRightButtonPressed) { return; }

            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);

            //イベントの呼び出し
            if (this.MouseRightButtonUp != null)
                this.MouseRightButtonUp(this, SCMouse);

            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;

            MouseRightButtonPressed = false;
        }

        private void Canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            // Any stale press is closed before listeners hear of the enter.
            CheckMouseState();

            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);

            //イベントの呼び出し
            if (this.MouseEnter != null)
                this.MouseEnter(this, SCMouse);

            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;
        }

        private void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving with a button held raises the synthetic up first, so the leave listeners see
            // the press already ended.
            CheckMouseState();

            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(this.Owner?.Owner, this.Container, e);

            //イベントの呼び出し
            if (this.MouseLeave != null)
                this.MouseLeave(this, SCMouse);

            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;
        }
        #endregion
        public void Hide()
        {
            
        }

        public void Show()
        {
        }


    }
}
