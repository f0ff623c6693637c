/*
 * Base for canvas tools. Begin adds private handlers to the canvas root's mouse events and End
 * removes them. Each handler records the last sender and event args, then calls a virtual Do* hook
 * that subclasses override. A press that passes CheckStart sets the button flags and asks the
 * owner to start selecting, which assigns Selector. If NeedCapturing is set, it also captures the
 * mouse and marks Dragging. The matching release clears the flags, releases capture if allowed and
 * ends selecting. The cursor is looked up by a name built from the tool name and a bit mask of
 * buttons and modifier keys.
 */
using ScanCanvas.Canvas;
using ScanCanvas.FigureCreator;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// ツールの基本クラス
    /// </summary>
    public abstract class ToolBase : IToolBase
    {
        /// <summary>
        /// mouseダウン時の座標
        /// </summary>
        protected DoublePoint MouseDownedPos;

        /// <summary>
        /// ツール名を取得する
        /// </summary>
        protected abstract string GetName();

        /// <summary>
        /// ツールマネージャ
        /// </summary>
        public IToolManager Owner { get; private set; }

        /// <summary>
        /// マネージャ
        /// </summary>
        public IManager Manager => Owner?.Owner;

        /// <summary>
        /// 範囲指定の左外でダウンした時に、選択を解除するか
        /// </summary>
        public bool CanClearSelection => GetCanClearSelection();

        /// <summary>
        /// ツール名
        /// </summary>
        public string Name => GetName();

        /// <summary>
        /// キャプチャが必要か
        /// </summary>
        public bool NeedCapturing { get; private set; }

        /// <summary>
        /// キャプチャ中か
        /// </summary>
        public bool Capturing => Manager.CanvasManager.Capturing;

        /// <summary>
        /// ドラッグ中か
        /// </summary>
        public bool Dragging { get; private set; }

        /// <summary>
        /// 最後に発生したマウスイベントの発行元
        /// </summary>
        protected object MouseEventSender { get; private set; }

        /// <summary>
        /// 最後に発生したマウスイベントのイベント引数
        /// </summary>
        protected SCMouseEventArgs MouseEventArgs { get; private set; }

        /// <summary>
        /// カーソルの元となる入力デバイスのステータス
        /// </summary>
        public int InputDeviceStatus { get; private set; }

        /// <summary>
        /// Lマウスが押下されているか
        /// </summary>
        protected bool LDowned { get; private set; }

        /// <summary>
        /// Rマウスが押下されているか
        /// </summary>
        protected bool RDowned { get; private set; }

        /// <summary>
        /// 範囲選択ツール
        /// </summary>
        protected ISelectorForTool Selector { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolBase(IToolManager owner, bool needCapturing)
        {
            Owner = owner;
            NeedCapturing = needCapturing;
        }

        /// <summary>
        /// カーソルを設定する
        /// </summary>
        protected void SetCursor()
        {
            //Indexの作成
            if (Owner.Current != this) return;

            // Only the current tool reaches here. Bits: 1 left, 2 right, 4 Shift, 8 Control, 16
            // Alt. For example, left held with Shift gives 5, so the select tool asks for
            // "Select_5".
            InputDeviceStatus = 0;

            if (this.LDowned) InputDeviceStatus |= 1;
            if (this.RDowned) InputDeviceStatus |= 2;
            if (Global.InputDevices.Keyboard.Shift) InputDeviceStatus |= 4;
            if (Global.InputDevices.Keyboard.Control) InputDeviceStatus |= 8;
            if (Global.InputDevices.Keyboard.Alt) InputDeviceStatus |= 16;

            // Assigns the cursor registered for the exact status to the canvas root; the last
            // argument is false only for the select tool.
            var available =
                Global.InputDevices.Mouse.UserCursor.Assign(
                    GetCursorName(InputDeviceStatus),
                    Manager.CanvasManager.CanvasRoot,
                    !(this is ToolSelect)
                );

            // If no cursor is registered for this key and button combination, fall back to the
            // tool's status-0 cursor.
            if (!available)
            {
                available = Global.InputDevices.Mouse.UserCursor.Assign(
                    GetCursorName(0),
                    Manager.CanvasManager.CanvasRoot,
                    !(this is ToolSelect)
                );
            }

            if (available)
            {
                //デフォルトのカーソルを隠す
                Global.InputDevices.Mouse.Cursor = CursorTypes.None;
            }
            else
            {
                //ツールからカーソルを決定できない場合は、デフォルトのカーソルに戻す
                Global.InputDevices.Mouse.Cursor = CursorTypes.Arrow;
            }
        }

        /// <summary>
        /// カーソルを登録する
        /// </summary>
        public void RegistCursor(int status, object cursor)
        {
            // Registers under the same name scheme that SetCursor looks up, then refreshes the
            // cursor so a new cursor for the current state shows at once.
            Global.InputDevices.Mouse.UserCursor.Register(GetCursorName(status), cursor);
            SetCursor();
        }

        private string GetCursorName(int status)
        {
            // For example, the zoom tool with status 4 gives "Zoom_4".
            return $"{Name}_{status}";
        }

        /// <summary>
        /// 範囲選択ツールを割り当てる
        /// </summary>
        public void AssignSelector(ISelectorForTool selector)
        {
            this.Selector = selector;
        }

        /// <summary>
        /// 開始できるか
        /// </summary>
        protected virtual bool CheckStart(object sender, SCMouseEventArgs e)
        {
            return true;
        }

        private bool CheckStarted()
        {
            // A press counts as started while either button flag is set. Releases with no recorded
            // press are ignored.
            return LDowned || RDowned;
        }

        private void CanvasMouseLDown(object sender, SCMouseEventArgs e)
        {
            // A subclass can refuse a press. Then no flags change, no selection starts and no
            // capture is taken.
            if (!CheckStart(sender, e))
            {
                return;
            }

            MouseEventSender = sender;
            MouseEventArgs = e;
            // Flags are OR-ed, so one button's press keeps the other's earlier flag.
            LDowned |= e.Button == MouseButton.Left;
            RDowned |= e.Button == MouseButton.Right;
            MouseDownedPos = e.GlobalPosition;

            // Selecting starts before the hook, so DoMouseLDown already sees the assigned
            // Selector. SetCursor runs after the flags are set, so the pressed-state cursor shows.
            Owner.StartSelecting(MouseEventArgs);
            SetCursor();
            DoMouseLDown();

            // Dragging is what the default CheckMouseMove requires before moves are forwarded.
            if (NeedCapturing)
            {
                Dragging = true;
                Manager.CanvasManager.CaptureMouse(e);
            }
        }

        private void CanvasMouseLUp(object sender, SCMouseEventArgs e)
        {
            if (!CheckStarted())
            {
                return;
            }

            MouseEventSender = sender;
            MouseEventArgs = e;
            // Dragging is cleared on any recorded release, whichever button it was.
            Dragging = false;

            if (e.Button == MouseButton.Left)
            {
                LDowned = false;
            }

            if (e.Button == MouseButton.Right)
            {
                RDowned = false;
            }

            // Capture is released only when the tool uses capture, currently holds it and the
            // subclass allows it; ToolInputPath keeps it while a figure has begun.
            if (NeedCapturing &&
                Manager.CanvasManager.Capturing &&
                CanReleaseCaptureMouse()
            )
            {
                Manager.CanvasManager.ReleaseMouse();
            }

            SetCursor();
            DoMouseLUp();
            // Selecting ends after the hook, so DoMouseLUp still sees the Selector; EndSelecting
            // then hands the tool null.
            Owner.EndSelecting(MouseEventArgs);
        }

        private void CanvasMouseRDown(object sender, SCMouseEventArgs e)
        {
            // Right press and release and double click skip CheckStart and the button flags; they
            // only record the event and call the hook.
            MouseEventSender = sender;
            MouseEventArgs = e;
            SetCursor();
            DoMouseRDown();
        }

        private void CanvasMouseRUp(object sender, SCMouseEventArgs e)
        {
            MouseEventSender = sender;
            MouseEventArgs = e;
            SetCursor();
            DoMouseRUp();
        }

        private void CanvasDoubleClick(object sender, SCMouseEventArgs e)
        {
            MouseEventSender = sender;
            MouseEventArgs = e;
            SetCursor();
            DoMouseDoubleClick();
        }

        private void CanvasMouseMove(object sender, SCMouseEventArgs e)
        {
            // By default, moves are forwarded only while dragging. Tools that track hover override
            // CheckMouseMove.
            if (!CheckMouseMove())
            {
                return;
            }

            MouseEventSender = sender;
            MouseEventArgs = e;
            DoMouseMove();
        }

        /// <summary>
        /// 範囲指定の左外でダウンした時に、選択を解除するか
        /// </summary>
        protected virtual bool GetCanClearSelection()
        {
            return true;
        }

        /// <summary>
        /// ツールが選択された時に呼ばれる
        /// </summary>
        public virtual void Begin()
        {
            SetCursor();

            // The same delegates are removed in End, so each Begin must be paired with one End;
            // ToolManager.ChangeTool calls them in that order.
            Manager.CanvasManager.CanvasRoot.MouseLeftButtonDown += CanvasMouseLDown;
            Manager.CanvasManager.CanvasRoot.MouseLeftButtonUp += CanvasMouseLUp;
            Manager.CanvasManager.CanvasRoot.MouseRightButtonDown += CanvasMouseRDown;
            Manager.CanvasManager.CanvasRoot.MouseRightButtonUp += CanvasMouseRUp;
            Manager.CanvasManager.CanvasRoot.MouseDoubleClick += CanvasDoubleClick;
            Manager.CanvasManager.CanvasRoot.MouseMove += CanvasMouseMove;
        }

        /// <summary>
        /// ツールから切り替わる時に呼ばれる
        /// </summary>
        public virtual void End()
        {
            Manager.CanvasManager.CanvasRoot.MouseLeftButtonDown -= CanvasMouseLDown;
            Manager.CanvasManager.CanvasRoot.MouseLeftButtonUp -= CanvasMouseLUp;
            Manager.CanvasManager.CanvasRoot.MouseRightButtonDown -= CanvasMouseRDown;
            Manager.CanvasManager.CanvasRoot.MouseRightButtonUp -= CanvasMouseRUp;
            Manager.CanvasManager.CanvasRoot.MouseDoubleClick -= CanvasDoubleClick;
            Manager.CanvasManager.CanvasRoot.MouseMove -= CanvasMouseMove;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// マウスLが押下された時に呼ばれる
        /// </summary>
        protected virtual void DoMouseLDown()
        {
        }

        /// <summary>
        /// マウスLが解放された時に呼ばれる
        /// </summary>
        protected virtual void DoMouseLUp()
        {
        }

        /// <summary>
        /// マウスRが押下された時に呼ばれる
        /// </summary>
        protected virtual void DoMouseRDown()
        {
        }

        /// <summary>
        /// マウスRが解放された時に呼ばれる
        /// </summary>
        protected virtual void DoMouseRUp()
        {
        }

        /// <summary>
        /// ダブルクリックされた時に呼ばれる
        /// </summary>
        protected virtual void DoMouseDoubleClick()
        {
        }

        /// <summary>
        /// マウスが移動した時に呼ばれる
        /// </summary>
        protected virtual void DoMouseMove()
        {
        }

        /// <summary>
        /// マウスの移動が動作しても良いか
        /// </summary>
        protected virtual bool CheckMouseMove()
        {
            // Moves count only during a captured drag started by an accepted press.
            return Dragging;
        }

        /// <summary>
        /// キャプチャ状態を解除できるか
        /// </summary>
        protected virtual bool CanReleaseCaptureMouse()
        {
            return true;
        }
    }
}
