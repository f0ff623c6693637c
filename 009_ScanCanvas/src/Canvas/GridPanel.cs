/*
 * Wraps the grid that holds the stacked canvases and sets the mouse cursor on it, applied through
 * TaskHelper.DelayExecute with 50 rather than at once.
 */
using System.Windows.Controls;
using ScanCanvas.InputDevices;
using ScanCanvas.Misc;
using static ScanCanvas.Global;

namespace ScanCanvas.Canvas
{
    public class GridPanel : PanelWrapper, IGridPanel
    {
        public GridPanel(Panel grid) : base(grid) { }
        public GridPanel() { }
        public void SetCursor(CursorTypes cursorType)
        {
            TaskHelper.DelayExecute(50, () => { Global.InputDevices.Mouse.UserCursor.Assign(cursorType, Container, false); });
        }
    }
}
