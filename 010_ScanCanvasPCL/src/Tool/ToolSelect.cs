/*
 * Selection tool. A left press starts the range selector at the select position and the release
 * ends it. Moves are always forwarded: while captured they update the range, otherwise they update
 * the hover cursor. A right press during a drag releases capture and closes the range at the
 * current point. A double click clears the selection. A left press on a text object is held back
 * unless element editing is active.
 */
using ScanCanvas.Selection;
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// 選択ツール
    /// </summary>
    public class ToolSelect : ToolBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolSelect(IToolManager owner) : base(owner, true)
        {
        }

        /// <summary>
        /// ツール名
        /// </summary>
        protected override string GetName()
        {
            return "Select";
        }

        /// <summary>
        /// 開始できるか
        /// </summary>
        protected override bool CheckStart(object sender, SCMouseEventArgs e)
        {
            var em = Manager.ElementManager;
            // In element editing every press is accepted, even on text.
            if (em.IsActive())
            {
                return true;
            }

            // テキストはクリック後MUPが発生するまで何もしないでおく
            if (e?.Button == InputDevices.MouseButton.Left &&
                e.ButtonState == InputDevices.MouseButtonState.Pressed &&
                Manager.TextObjectCanvasManager.ExistTextObject(sender, e)
            )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ツールから切り替わる時に呼ばれる
        /// </summary>
        public override void End()
        {
            base.End();

            // Closes any range still open when another tool is chosen.
            Selector?.End();
        }

        /// <summary>
        /// 範囲指定の左外でダウンした時に、選択を解除するか
        /// </summary>
        protected override bool GetCanClearSelection()
        {
            // Holding Control or Shift keeps the existing selection on a press outside the range.
            return !Global.InputDevices.Keyboard.Control &&
                   !Global.InputDevices.Keyboard.Shift;
        }

        /// <summary>
        /// マウスLを押下した時の動作
        /// </summary>
        protected override void DoMouseLDown()
        {
            // The base handler has already called StartSelecting, which assigns Selector before
            // this hook runs.
            Selector?.Start(MouseEventArgs.SelectPosition);
        }

        /// <summary>
        /// マウスLを解放した時の動作
        /// </summary>
        protected override void DoMouseLUp()
        {
            Selector?.End();
        }

        /// <summary>
        /// マウスRを押された時に呼ばれる
        /// </summary>
        protected override void DoMouseRDown()
        {
            if (NeedCapturing &&
                Manager.CanvasManager.Capturing &&
                CanReleaseCaptureMouse()
            )
            {
                Manager.CanvasManager.ReleaseMouse();
            }

            if (Selector != null && Selector.IsStart)
            {
                // Updated to the current point before End, so the range ends where the pointer is
                // now.
                Selector?.Update(MouseEventArgs.SelectPosition);
                Selector?.End();
            }
        }

        /// <summary>
        /// マウスRを離された時に呼ばれる
        /// </summary>
        protected override void DoMouseRUp()
        {
            CheckCursor(null, MouseEventArgs);
        }

        /// <summary>
        /// ダブルクリックされたときの動作
        /// </summary>
        protected override void DoMouseDoubleClick()
        {
            Manager.ClearSelection();
        }

        /// <summary>
        /// マウスを移動させた時の動作
        /// </summary>
        protected override void DoMouseMove()
        {
            // Passing nulls makes CheckCursor use the last event args and look up the shape under
            // the pointer.
            CheckCursor(null, null);
        }

        /// <summary>
        /// マウスの移動が動作しても良いか
        /// </summary>
        protected override bool CheckMouseMove()
        {
            return true;
        }

        /// <summary>
        /// カーソルを更新する
        /// </summary>
        public void CheckCursor(IFreeForm form, SCMouseEventArgs e)
        {
            if (e != null)
            {
                // A right release hides the system cursor and stops there.
                if (e.Button == InputDevices.MouseButton.Right &&
                    e.ButtonState == InputDevices.MouseButtonState.Released
                )
                {
                    Global.InputDevices.Mouse.Cursor = InputDevices.CursorTypes.None;
                    return;
                }
            }


            // The stored args take priority over e; with neither available, nothing is done.
            var index = MouseEventArgs ?? e;
            if (index == null)
            {
                return;
            }

            // While captured, the position drives the range selector instead of the cursor.
            if (Manager.CanvasManager.Capturing)
            {
                Selector?.Update(index.SelectPosition);
            }
            else
            {
                if (Manager.CanvasManager.CanvasTop.Dragging)
                {
                    return;
                }

                // With no selected layer, or an empty one, the tool's own registered cursor is
                // used.
                if (Manager.LayerManager.Selected == null ||
                    Manager.LayerManager.Selected.Items.Count < 1
                )
                {
                    SetCursor();
                    return;
                }

                if (form == null)
                {
                    form = Manager.LayerManager.Selected.FindFreeFormByPosition(index.CanvasPosition);
                }

                if (!Owner.Owner.ElementManager.IsActive())
                {
                    // A frame being on, or no form under the pointer, hides the system cursor. A
                    // form that passes every check below gets the size cursor. Otherwise the
                    // cursor is left unchanged.
                    if (Manager.SelectionManager.FrameOn != SelectingFrameOn.None || form == null)
                    {
                        Global.InputDevices.Mouse.Cursor = InputDevices.CursorTypes.None;
                    }
                    else if (
                        //バウンディングボード当たり判定が有効か
                        form.HitTestByBounds &&
                        //選択可能か
                        form.IsSelectable &&
                        //ロックされていないか
                        !form.Locked &&
                        //テキストが編集中でなければ(矢印カーソルが表示されない不具合回避)
                        Manager.TextObjectCanvasManager.IsWaitingState
                    )
                    {
                        Global.InputDevices.Mouse.Cursor = InputDevices.CursorTypes.Size;
                    }
                }

                //テキスト入力ツールが選択されているときは、ホバーしているテキストに対してはカーソルを出さない
                Owner.GetTool<ToolInputText>()?.UpdateCursorForToolSelect();
            }
        }
    }
}
