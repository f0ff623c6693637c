/*
 * Holds the registered tools, keyed by concrete type, and the current tool. ChangeTool ends the
 * old tool, begins the new one and sends a changed message. Tools call StartSelecting on an
 * accepted press and EndSelecting on release. In response the manager builds a selector for the
 * current state (zoom, element editing or normal) and hands it, or null, to the current tool.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// ツールマネージャ
    /// </summary>
    public class ToolManager : ManagerBase, IToolManager
    {
        private IToolBase mCurrent;

        /// <summary>
        /// ツール一覧
        /// </summary>
        private List<ToolBase> mTools = new List<ToolBase>();

        /// <summary>
        /// 選択ツール
        /// </summary>
        private ISelectorForTool selector;

        /// <summary>
        /// 現在選択されているツール
        /// </summary>
        public IToolBase Current
        {
            get { return mCurrent; }
            set { ChangeTool(value); }
        }

        /// <summary>
        /// 選択状態か
        /// </summary>
        public bool ToolIsSelect => Current is ToolSelect;

        /// <summary>
        /// ツールを検索する
        /// </summary>
        private T Find<T>() where T : ToolBase => mTools.OfType<T>().SingleOrDefault();

        /// <summary>
        /// ツールを登録する
        /// </summary>
        public void RegistTool<T>(T tool) where T : ToolBase
        {
            if (tool == null)
            {
                return;
            }

            // Registering a type that is already present replaces the older instance.
            if (Find<T>() != null)
            {
                UnregistTool<T>();
            }

            this.mTools.Add(tool);
        }

        /// <summary>
        /// ツールを登録解除する
        /// </summary>
        public void UnregistTool<T>() where T : ToolBase
        {
            var tool = Find<T>();
            if (tool != null)
            {
                mTools.Remove(tool);
            }
        }

        /// <summary>
        /// ツールを取得する
        /// </summary>
        public T GetTool<T>() where T : ToolBase => Find<T>();

        /// <summary>
        /// 範囲指定の左外でダウンした時に、選択を解除できるか
        /// </summary>
        public bool CanClearSelection() => mCurrent.CanClearSelection;

        /// <summary>
        /// 有効なツールを入れ替える
        /// </summary>
        public void ChangeTool(IToolBase tool)
        {
            // Null, or the tool that is already current, is ignored, so there is no End/Begin pair
            // and no message.
            if (mCurrent == tool || tool == null)
            {
                return;
            }

            // End runs before the switch so the old tool removes its event handlers.
            mCurrent?.End();
            mCurrent = tool;
            mCurrent?.Begin();

            //通知
            Owner.MessageCenter.Send(new ToolMessage_Changed(mCurrent));
        }

        /// <summary>
        /// 有効なツールを入れ替える
        /// </summary>
        public void ChangeTool<T>() where T : ToolBase
        {
            // Nothing happens if no tool of type T is registered, because Find then returns null.
            ChangeTool(Find<T>());
        }

        /// <summary>
        /// 範囲を選択中か
        /// </summary>
        public bool IsSelecting()
        {
            return selector != null && selector.IsStart;
        }

        /// <summary>
        /// 範囲指定ツールを活性にする
        /// </summary>
        public void StartSelecting(SCMouseEventArgs e)
        {
            // A selection already running is kept rather than replaced.
            if (IsSelecting())
            {
                return;
            }

            SetSelector(true);
        }

        /// <summary>
        /// 範囲指定ツールを非活性にする
        /// </summary>
        public void EndSelecting(SCMouseEventArgs e)
        {
            SetSelector(false);
        }

        private void SetSelector(bool selecting)
        {
            if (selecting)
            {
                if (IsSelecting())
                {
                    selector.End();
                }

                var cans = Owner.CanvasManager.CanvasSelect;
                // The zoom tool is checked first, so it gets a ZoomSelector even while element
                // editing is active.
                if (Current is ToolZoom)
                {
                    selector = new ZoomSelector(cans);
                }
                else if (Owner.ElementManager.IsActive())
                {
                    selector = new ElementPointSelector(cans, Owner.ElementManager.FreeForm);
                }
                else
                {
                    selector = new NormalSelector(cans);
                }
            }
            else if (selector != null)
            {
                if (selector.IsStart)
                {
                    selector.End();
                }
                // A running selector is ended before being dropped.
                selector = null;
            }

            // The current tool always receives the result; after EndSelecting this is null.
            Current.AssignSelector(selector);
        }
    }
}
