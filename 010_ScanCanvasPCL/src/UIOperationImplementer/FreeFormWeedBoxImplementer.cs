/*
 * Creates weed boxes for the selected objects, groups each box with the objects it was built for,
 * and measures the selection so that a box size can be checked. CreateWeedBox sorts the selection
 * by z-order and lets FreeFormWeedBoxBuilder make the shapes. It adds the shapes to the canvas,
 * wraps several shapes in a group named from the parameters, moves the box to the original's place
 * in z-order and then groups it with the original. History is suspended throughout, and group
 * editing is ended afterwards.
 */
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Group;
using ScanCanvas.Messages;

namespace ScanCanvas.UIOperationImplementer
{
    public static class FreeFormWeedBoxImplementer
    {
        /// <summary>
        /// ウィードボックスを作成する
        /// </summary>
        /// <param name="manager">IManager</param>
        /// <param name="setting">ウィードボックスの設定値</param>
        /// <param name="param">パラメタ</param>
        public static bool CreateWeedBox(IManager manager, WeedBoxSetting setting, FreeFormWeedBoxParams param)
        {
            // 編集対象が１個も存在しなければ何もしない
            if (manager.SelectionManager.Items.Count == 0)
            {
                // An empty selection returns false without changes. Otherwise true is returned,
                // even when the builder yields no pairs.
                return false;
            }

            manager.HistoryManager.Prohibit(true);
            // ウィードボックスを生成する
            try
            {
                // 選択図形を重なり順に並び替える
                List<IScanCanvasObject> sortedFreeformlist = manager.SelectionManager.Items.ToList();

                sortedFreeformlist.Sort(
                        (obj1, obj2) => FreeFormOrderUtility.CompareZOrder(manager, obj1, obj2)
                    );
                // The sorted list already holds the objects, so the selection can be cleared
                // before the builder runs.
                manager.ClearSelection();

                var builder = new FreeFormWeedBoxBuilder(manager, param);
                var shapes = builder.Build(sortedFreeformlist, setting);

                // 生成したウィードボックスを元の図形とグループ化する
                foreach (var pair in shapes)
                {
                    // The last of the key's objects is used as the z-order anchor for the new box.
                    var obj = pair.Key.Last();
                    var freeForms = pair.Value;

                    manager.SCObjectImpl.AddFreeFormToCanvas(freeForms, manager.EditModeManager.EditMode.Group, false);

                    IScanCanvasObject newObject;
                    if (freeForms.Length == 1)
                    {
                        newObject = freeForms[0];
                    }
                    else
                    {
                        manager.SelectionImpl.Select(freeForms);
                        // Two or more shapes are selected and grouped into one asset group. A
                        // single shape is used directly.
                        newObject = manager.GroupImpl.Grouping(param.Name, true, GroupType.Asset);
                    }
                    newObject.Name = param.Name;

                    // Moves the box into the anchor object's parent, positioned relative to the
                    // anchor.
                    manager.ObjectZIndexImpl.MoveTo(new[] { newObject }, obj.Parent, obj, false);

                    manager.SelectionImpl.Select(newObject);
                    // The box and then the key objects are selected, and the grouping call that
                    // follows groups them into one unnamed asset group.
                    manager.SelectionImpl.Select(pair.Key);
                    manager.GroupImpl.Grouping("", true, GroupType.Asset);
                    manager.ClearSelection();
                }

            }
            finally
            {
                // Group editing is ended in finally, so it ends even when building or grouping
                // throws.
                manager.EditModeManager.EndGroupEditor();
                manager.HistoryManager.Unprohibit(true);
            }

            return true;
        }

        /// <summary>
        /// 現在の選択オブジェクトを内包する最大サイズを取得する
        /// </summary>
        /// <param name="manager">IManager</param>
        public static DoubleSize GetMaxExternalSize(IManager manager)
        {
            // Starting at 0 makes an empty selection return 0 x 0. For example, bounds of 30x80
            // and 50x20 give 50x80.
            double maxWidth = 0, maxHeight = 0;
            foreach (var obj in manager.SelectionManager.Items)
            {
                var rect = FreeFormWeedBoxBuilder.GetExternalBounds(obj);
                if (maxWidth < rect.Width)
                {
                    maxWidth = rect.Width;
                }
                if (maxHeight < rect.Height)
                {
                    maxHeight = rect.Height;
                }
            }

            return new DoubleSize(maxWidth, maxHeight);
        }
        /// <summary>
        /// 現在の選択オブジェクトが指定サイズ以内に
        /// 収まっているかを調べる
        /// </summary>
        /// <param name="manager">IManager</param>
        /// <param name="horizontalLength">水平方向の長さ</param>
        /// <param name="verticalLength">垂直方向の長さ</param>
        /// <param name="epsilon">誤差</param>
        public static bool WithinSize(IManager manager, double horizontalLength, double verticalLength, double epsilon)
        {
            bool bWithinSize = true;
            foreach (var obj in manager.SelectionManager.Items)
            {
                var rect = FreeFormWeedBoxBuilder.GetExternalBounds(obj);
                // A side counts as too big only when it exceeds the limit by more than epsilon.
                // For example, a width of 100.05 against 100 with epsilon 0.1 still fits. The loop
                // stops at the first object that is too big, and an empty selection returns true.
                if ((rect.Width - horizontalLength > epsilon) ||
                    (rect.Height - verticalLength > epsilon))
                {
                    bWithinSize = false;
                    break;
                }
            }
            return bWithinSize;
        }
    }
}
