/*
 * Text tool that does not capture the mouse. When selected it turns text edit mode on, unless it
 * is already on, and when another tool is chosen it turns the mode off.
 */
using ScanCanvas.Messages;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// テキストを作成するツール
    /// </summary>
    public class ToolInputText : ToolBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolInputText(IToolManager owner)
            : base(owner, false)
        {
        }

        /// <summary>
        /// ツール名
        /// </summary>
        protected override string GetName()
        {
            return "InputText";
        }

        /// <summary>
        /// 選択ツールからカーソルを更新する
        /// </summary>
        public void UpdateCursorForToolSelect()
        {
            // Lets the select tool refresh this tool's cursor. SetCursor does nothing unless this
            // tool is current.
            SetCursor();
        }

        /// <summary>
        /// 選択された時
        /// </summary>
        public override void Begin()
        {
            base.Begin();
            if (!Manager.TextObjectCanvasManager.IsEditMode)
            {
                Manager.TextObjectCanvasManager.BeginTextEditMode();
            }
        }

        /// <summary>
        /// 選択が終了する時
        /// </summary>
        public override void End()
        {
            base.End();
            Manager.TextObjectCanvasManager.EndTextEditMode();
        }
    }
}
