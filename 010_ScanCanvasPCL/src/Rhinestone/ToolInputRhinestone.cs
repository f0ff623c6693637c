/*
 * A canvas tool that adds one rhinestone of StoneSize, by default SS 10, centered where the left
 * mouse button is released.
 */
using ScanCanvas.Tool;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;

namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// ラインストーン追加ツール
    /// </summary>
    public class ToolInputRhinestone : ToolBase
    {
        /// <summary>
        /// 作成時のサイズ
        /// </summary>
        public int StoneSize { get; set; } = 10;

        public ToolInputRhinestone(IToolManager owner)
            : base(owner, true)
        {
        }

        protected override string GetName()
        {
            return "Rhinestone";
        }

        protected override void DoMouseLUp()
        {
            // History stays off while AddRhinestone adds, stretches and moves the new stone.
            Manager.HistoryManager.Prohibit(true); // 履歴を抑止
            try
            {
                RhinestoneManager.Instance.AddRhinestone(Manager, MouseEventArgs.CanvasPosition, ScanCanvas.Geometry.UnitConverter.Unit.sc, StoneSize);
            }
            finally
            {
                Manager.HistoryManager.Unprohibit(true); // 履歴の復帰
            }
        }
    }
}
