/*
 * Builds offset lines for each selected free form in z-order, one build per free form. Only when
 * every build succeeds does it change the originals and add the results to the canvas. The
 * originals are removed from the selection manager or switched to draw lines, depending on the
 * chosen option. Each build's output is added with the selection cleared first and is grouped as
 * an asset group when it holds more than one shape. All canvas changes are made with history
 * suspended.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Group;

namespace ScanCanvas.UIOperationImplementer
{
    public static class FreeFormOffsetLineImplementer
    {
        /// <summary>
        /// オフセット線を作成する
        /// </summary>
        /// <param name="manager">IManager</param>
        /// <param name="spacing">間隔</param>
        /// <param name="offsetDirection">外、内、左、右</param>
        /// <param name="offsetOuteronly">外側のみ</param>
        /// <param name="selectedOriginalLine">選択線を削除 カット線を描画</param>
        /// <param name="offsetCornerType">コーナー形状 丸、丸え、角足、角欠</param>
        /// <param name="freeFormOffsetLineParams">オフセット補正処理用パラメタ</param>
        /// <returns>オフセット線の計算結果</returns>
        public static FreeFormOffsetLineResult CreateOffsetLine(
            IManager manager, double spacing, OffsetDirection offsetDirection, bool offsetOuteronly,
            OffsetSelectedOriginalLine selectedOriginalLine, OffsetCornerType offsetCornerType,
            FreeFormOffsetLineParams freeFormOffsetLineParams)
        {
            // 選択した各図形からオフセットした図形を生成する
            var splitedObjs = new List<KeyValuePair<IFreeForm[], IFreeForm[]>>();

            var freeForms = FreeFormOrderUtility.GetSortedFreeForms(manager, manager.SelectionManager.Items);

            foreach (var freeForm in freeForms)
            {
                var ret = new FreeFormOffsetLineBuilder(manager)
                    .Build(
                        new IScanCanvasObject[] { freeForm },
                        spacing,
                        offsetDirection,
                        offsetOuteronly,
                        offsetCornerType,
                        freeFormOffsetLineParams);

                // The first failing build is returned as it is, before the canvas is changed, so a
                // failure partway through leaves the drawing untouched.
                if (!ret.Success)
                {
                    return ret;
                }

                // Source and target are copied to arrays here. Each original's results are
                // therefore kept as a pair and later added as their own set.
                splitedObjs.Add(new KeyValuePair<IFreeForm[], IFreeForm[]>(
                    ret.Source.ToArray(),
                    ret.Target.ToArray()));
            }

            manager.HistoryManager.Prohibit(true);
            // オフセットした結果を mManager の子階層に追加する
            try
            {
                // 元の図形を変更する
                ChangeOriginalFreeForm(manager, selectedOriginalLine, freeForms);

                // 分割結果を子階層に追加する
                foreach (
                    var groupOrFreeForms in splitedObjs)
                {
                    AddFreeForm(manager, groupOrFreeForms.Key, groupOrFreeForms.Value);
                }
            }
            finally
            {
                manager.HistoryManager.Unprohibit(true);
            }

            // The result lists the sources and targets of all pairs, flattened in build order.
            return new FreeFormOffsetLineResult(
                splitedObjs.SelectMany(keyValue => keyValue.Key),
                splitedObjs.SelectMany(keyValue => keyValue.Value));
        }

        /// <summary>
        /// 選択線画処理に応じて元の図形を削除または描画に設定する
        /// </summary>
        private static void ChangeOriginalFreeForm(
            IManager manager,
            OffsetSelectedOriginalLine selectedOriginalLine,
            IEnumerable<IFreeForm> freeForms)
        {
            // Any option other than Del or Draw leaves the originals as they are.
            switch (selectedOriginalLine)
            {
                case OffsetSelectedOriginalLine.Del:
                    // オブジェクト削除
                    foreach (var freeForm in manager.SelectionManager.Items)
                    {
                        // Del removes every selected item from the selection manager, not only the
                        // sorted free forms.
                        manager.SelectionManager.RemoveObject(freeForm);
                    }
                    break;

                case OffsetSelectedOriginalLine.Draw:
                    // 線画処理 CutDraw線に
                    foreach (var freeForm in freeForms)
                    {
                        // Draw changes only the sorted free forms, marking them as draw lines
                        // instead of cut lines.
                        freeForm.LineProp.CutDraw = LineProperty.CutDrawType.Draw;
                    }
                    break;
            }
        }

        /// <summary>
        /// 図形(複数でも可)を追加する
        /// </summary>
        /// <param name="manager">追加先のIManager</param>
        /// <param name="source">新規追加した図形の取得元</param>
        /// <param name="target">追加図形を格納するリスト</param>
        private static void AddFreeForm(IManager manager, IFreeForm[] source, IFreeForm[] target)
        {
            // The selection is cleared before each pair is added.
            manager.ClearSelection();

            foreach (var getData in target)
            {
                // 座標はオフセット線作成時に移動済み
                manager.SCObjectImpl.AddFreeFormToCanvas(getData, (IGroup)null, true);
            }

            // グループ化をするとオフセットの履歴がグループ化解除についてくるので履歴をつけない
            if (target.Length > 1)
            {
                // A single resulting shape stays ungrouped. Two or more are wrapped in one unnamed
                // asset group.
                var g = manager.GroupManager.Create("", true, true, GroupType.Asset, null);
                foreach (var freeForm in target)
                {
                    g.Add(freeForm);
                }
            }
        }
    }
}
