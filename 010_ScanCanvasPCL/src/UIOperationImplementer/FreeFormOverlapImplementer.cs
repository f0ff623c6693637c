/*
 * Runs a combine operation (weld, divide, remove overlap, subtract or crop) on the current
 * selection through FreeFormCombiner. When it succeeds, the result shapes are placed into the
 * current edit mode group, every free form used as a source is deleted, including ones nested in
 * groups, and the results are selected. The canvas changes are made with history suspended. A
 * failed result is returned without any change to the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Group;

namespace ScanCanvas.UIOperationImplementer
{
    public class FreeFormOverlapImplementer
    {
        private IManager manager;

        /// <summary>
        /// 図形を処理するクラスを初期化する
        /// </summary>
        /// <param name="manager"></param>
        public FreeFormOverlapImplementer(IManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// 選択中の自由曲線を溶接処理により結合する
        /// </summary>
        public FreeFormCombinerResult Weld()
        {
            return this.Execute(() => FreeFormCombiner.Weld(manager, manager.SelectionManager.Items));
        }

        /// <summary>
        /// 選択中の自由曲線を重なっているところで分割する
        /// </summary>
        public FreeFormCombinerResult Divide()
        {
            return this.Execute(() => FreeFormCombiner.Divide(manager, manager.SelectionManager.Items));
        }

        /// <summary>
        /// 選択中の自由曲線を重なっているところを削除して残りをまとめて１つにする
        /// </summary>
        public FreeFormCombinerResult RemoveOverlapped()
        {
            return this.Execute(() => FreeFormCombiner.RemoveOverlapped(manager, manager.SelectionManager.Items));
        }

        /// <summary>
        /// 前面にある図形の一部を背面にある図形から削除する
        /// </summary>
        public FreeFormCombinerResult Subtract()
        {
            return this.Execute(() => FreeFormCombiner.Subtract(manager, manager.SelectionManager.Items));
        }

        /// <summary>
        /// Same flow as the other commands, with FreeFormCombiner.Crop computing the result.
        /// </summary>
        public FreeFormCombinerResult Crop()
        {
            return this.Execute(() => FreeFormCombiner.Crop(manager, manager.SelectionManager.Items));
        }

        /// <summary>
        /// 現在の選択中の自由曲線の重畳処理により結果図形を現在の編集モード中のグループへ挿入する
        /// </summary>
        /// <param name="command">重なり図形の処理</param>
        private FreeFormCombinerResult Execute(Func<FreeFormCombinerResult> command)
        {
            // The result is computed before history is suspended, and nothing is changed when it
            // fails.
            var result = command();
            if (!result.Success)
            {
                return result;
            }

            manager.HistoryManager.Prohibit(true);

            try
            {
                var parent = manager.EditModeManager.EditMode.Group;

                foreach (var ff in result.Target)
                {
                    // The results are added first, then the sources are removed, then the results
                    // are selected.
                    manager.SCObjectImpl.AddFreeFormToCanvas(ff, parent, false);
                }

                RemovePathObject(manager, result.Source.ToList<IScanCanvasObject>());

                manager.SelectionImpl.Selects(result.Target.ToList<IScanCanvasObject>());
            }
            finally
            {
                manager.HistoryManager.Unprohibit(true);
            }

            return result;
        }

        /// <summary>
        /// 合成用のパスオブジェクトを削除する
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="objects">合成対象のオブジェクト</param>
        private static void RemovePathObject(IManager manager, List<IScanCanvasObject> objects)
        {
            // 対象のFreeFormを抽出する
            List<IFreeForm> pathObjects = new List<IFreeForm>();
            // Groups are flattened into their free forms, which are then deleted in z-order.
            SelectPathObjects(objects, pathObjects);
            objects.Clear();

            // z-indexで並び替える
            var sortedPathObjects = FreeFormOrderUtility.GetSortedFreeForms(manager, pathObjects);

            pathObjects.Clear();
            RemovePathObjects(manager, sortedPathObjects.ToList());
        }

        private static void SelectPathObjects(System.Collections.Generic.ICollection<IScanCanvasObject> objects, List<IFreeForm> pathObjects)
        {
            foreach (var selected in objects)
            {
                var group = selected.AsGroup();
                if (group != null)
                {
                    // Groups are searched recursively, so free forms at any depth are collected.
                    // The groups themselves are not deleted here.
                    SelectPathObjects(group.Items.Items, pathObjects);
                }

                var ff = selected.AsFreeForm();
                if (ff != null)
                {
                    pathObjects.Add(ff);
                }
            }
        }

        private static void RemovePathObjects(IManager manager, List<IFreeForm> pathObjects)
        {
            var current = manager.LayerManager.Layers[0];
            // Free forms are taken one at a time from the front of the sorted list. Each one is
            // selected for editing before it is removed.
            while (pathObjects.Count > 0)
            {
                var ff = pathObjects.First();
                pathObjects.Remove(ff);

                //削除する
                manager.SelectionManager.SelectAndEdit(ff);
                ff.Remove(); //削除を選ばないとZIndexが更新されない
                ff = null;
            }
        }
    }
}
