/*
 * Moves the scan area with exactly the free-form move behaviour; the constructor only passes the
 * manager and object to FreeFormDragDropAction and nothing is overridden.
 */
using ScanCanvas.Structures;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using UC = ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.ImageTrace;
using ScanCanvas.InputDevices;

#region Namespace Using
using SRect = ScanCanvas.Structures.Rect;

using Global = ScanCanvas.Global;
using ScanCanvas.Misc;
using ScanCanvas.Group;
using ScanCanvas.DragDrop;
#endregion

namespace ScanCanvas.DragDrop
{
    /// <summary>
    /// スキャン領域を自由な方向に移動
    /// ・グリッドスナップが有効な場合はグリッドスナップを行う
    /// ・移動先に図面があれば図面にスナップ
    /// </summary>
    public class MoveAreaDragDropAction : FreeFormDragDropAction
    {
        public MoveAreaDragDropAction(Manager man, IScanCanvasObject obj)
            : base(man, obj)
        {
        }
    }
}
