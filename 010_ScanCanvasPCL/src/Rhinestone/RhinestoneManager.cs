/*
 * Keeps one shared instance that maps SS stone sizes to diameters in sc units, and converts
 * between SS, radius and diameter by adding a cut offset on each side of the stone. The same class
 * builds single rhinestone figures from a small SVG circle, and it arranges stones over the
 * selected shapes into order-made rhinestone groups. It can also break those groups apart again,
 * and it merges non-pierce rhinestone outlines into one figure for cut output. The editing methods
 * that change the canvas switch history recording off and turn it back on in a finally block, so
 * their inner steps are not recorded one by one. Static helpers inspect the current selection to
 * decide whether resize, arrange and rearrange are allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Fcmx;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using ScanCanvas.Misc;

namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// ラインストーンのデータを扱う
    /// </summary>
    public class RhinestoneManager
    {
        /// <summary>
        /// Created eagerly when the type is first used; the constructor is private, so the size
        /// table is built exactly once and shared by every caller of Instance.
        /// </summary>
        private static RhinestoneManager instance = new RhinestoneManager();

        /// <summary>
        /// 配置パターンの新種を作る場合、ここを修正してください
        /// </summary>
        public enum ArrangementPatterns
        {
            None,

            AlongLine,

            /// <summary>ダイヤ型に敷き詰める</summary>
            LatticeFill,

            ContourFill,

            CircularFill,

			FitFill,

			Pierce,
            /// <summary>
            /// Each alias shares its value with a primary member, so values read or stored under
            /// any spelling compare equal to the primary; FREE_FILL maps to None, OuterBorder to
            /// AlongLine, Hybrid to FitFill and Grid to LatticeFill, and Pierce has no alias.
            /// </summary>
            NONE = None, ALONG_LINE = AlongLine, LATTICE_FILL = LatticeFill, Grid = LatticeFill, CONTOUR_FILL = ContourFill, CONT_FILL = ContourFill, Contour = ContourFill, CIRCULAR_FILL = CircularFill, CIRCLE_FILL = CircularFill, Circular = CircularFill, FIT_FILL = FitFill, FREE_FILL = None, OuterBorder = AlongLine, Hybrid = FitFill,
        }

        public static RhinestoneManager Instance { get { return instance; } }

        /// <summary>
        /// SS 10 is also a key in the size table (280 sc), and 280 is the same value
        /// ConvertSSsizeToSCsize falls back to for unknown sizes.
        /// </summary>
        public const int DefaultRhinestoneSSSize = 10;

        #region 標準24SS

        /// <summary>
        /// SSサイズとその直径(sc)の辞書
        /// </summary>
        private Dictionary<int, int> stoneSizeMap;

        /// <summary>
        /// 半径に対応するSSを得ます
        /// </summary>
        /// <param name="radius"></param>
        /// <returns></returns>
        public int GetStoneSizeByRadius(double radius)
        {
            // Exactly 1 maps to SS 1, the inverse of GetRhinestoneDiameter(1) returning 2, because
            // SS 1 is not in the table and would otherwise snap to the nearest entry.
            if (radius == 1)
            {
                // SSは最低1です
                return 1;
            }
            // Reverses the diameter formula by removing the cut offset from both sides, then picks
            // the table entry closest by absolute difference; radius 180 gives 360 - 80 = 280,
            // which is SS 10, and any radius smaller than the first entry still snaps to SS 6.
            double scSize = radius * 2 - RhinestoneCutOffsetSC * 2;
            return this.stoneSizeMap.OrderBy(p => Math.Abs(p.Value - scSize)).First().Key;
        }

        /// <summary>
        /// 指定サイズの半径を得ます
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        public int GetRhinestoneRadius(int ss)
        {
            // Integer division truncates: SS 9 is 265 + 80 = 345 and gives radius 172, and
            // GetStoneSizeByRadius(172) gives 344 - 80 = 264, which is nearest 265, so the result
            // is SS 9 again.
            return this.GetRhinestoneDiameter(ss) / 2;
        }

        /// <summary>
        /// 指定SSサイズの直径を得ます
        /// </summary>
        /// <param name="ss"></param>
        /// <returns></returns>
        public int GetRhinestoneDiameter(int ss)
        {
            // SS 1 はそのまま 1 SS は 40 SCでないため。
            if (ss == 1)
            {
                // SS 1 yields diameter 2 with no cut offset, which matches the special case in
                // GetStoneSizeByRadius.
                return ss * 2;
            }
            // Table diameter plus the offset on both sides: SS 10 gives 280 + 2 * 40 = 360 sc, and
            // an SS missing from the table also gives 360 through the fallback.
            return this.ConvertSSsizeToSCsize(ss) + 2 * this.RhinestoneCutOffsetSC;
        }

        /// <summary>
        /// カット描画の天面ラインストーンに対してマージ処理を行なう
        /// </summary>
        /// <param name="freeFormList"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        public static List<IFreeForm> MargeTopRhinestoneFreeForm(List<IFreeForm> freeFormList, IManager manager)
        {
            // Pierce stones are left in the list untouched; only the others are merged. The passed
            // list is changed in place and is also the list that gets returned.
            var margeTargetRhinestone = freeFormList.OfType<RhinestoneFreeForm>().Where(e => !e.IsPierce).ToList();
            if (margeTargetRhinestone.Count == 0)
            {
                // With nothing to merge, the list comes back unchanged and no figure is built.
                return freeFormList;
            }

            // カット処理でパス情報を取得
            var ss = margeTargetRhinestone.SelectMany(GetFcmPathSegmentCollection).ToList();

            // マージ対象を元のリストから削除
            freeFormList.RemoveAll(e => margeTargetRhinestone.Contains(e));

            // マージしたパスからFreeFormを作成
            freeFormList.Add(FreeFormBuilder.Build(manager, new PathSegmentCollections(ss), false, FreeFormType.FreeForm, 0));
            // The merged figure is appended last, so the remaining items keep their order and the
            // merged stones end up at the end of the list.
            return freeFormList;
        }

        /// <summary>
        /// Runs the cut-path conversion for one stone on its flattened figures, passing the stone's
        /// cut/draw mode, line type and StoneSize.
        /// </summary>
        private static IEnumerable<ScanCanvas.Figure.PathSegmentCollection> GetFcmPathSegmentCollection(RhinestoneFreeForm freeForm)
        {
            // A fill path is requested only for drawn stones whose fill color is nonzero; cut
            // stones never get a fill.
            var isFill = freeForm.LineProp.CutDraw == LineProperty.CutDrawType.Draw && freeForm.FillColor != 0;
            return FcmPathSegmentCollection.Create(freeForm.GetFlatten(false).Figures, freeForm.LineProp.CutDraw,
                freeForm.LineProp.Line, isFill, true, false, freeForm.StoneSize, false);
        }

        /// <summary>
        /// サイズのリストを得ます
        /// </summary>
        public List<int> StoneSizeSSList { get; private set; }

        /// <summary>
        /// サイズリストを作ります
        /// </summary>
        private void createStoneSizeInfo()
        {
            // Diameters are in sc units before the cut offset is added; the keys run 6 to 25 in
            // steps of one, then jump to 30, 34, 40 and 48.
            this.stoneSizeMap = new Dictionary<int, int>() {
                {6, 200},
                {7, 220},
                {8, 240},
                {9, 265},
                {DefaultRhinestoneSSSize, 280},
                {11, 295},
                {12, 310},
                {13, 335},
                {14, 345},
                {15, 370},
                {16, 390},
                {17, 410},
                {18, 430},
                {19, 450},
                {20, 470},
                {21, 485},
                {22, 500},
                {23, 520},
                {24, 535},
                {25, 555},
                {30, 640},
                {34, 710},
                {40, 855},
                {48, 1120}
            };
            // The list follows the dictionary's enumeration order; MinStoneSizeSS and
            // MaxStoneSizeSS use Min and Max, so their results don't depend on that order.
            this.StoneSizeSSList = this.stoneSizeMap.Keys.ToList();
        }

        /// <summary>
        /// SSのサイズをSCのサイズに変換する
        /// </summary>
        /// <param name="ss">ss側の値</param>
        /// <returns></returns>
        public int ConvertSSsizeToSCsize(int ss)
        {
            int v;
            // Any SS that is not a key, including 1, falls back to 280 sc, the size of SS 10.
            if (!this.stoneSizeMap.TryGetValue(ss, out v))
            {
                // 取れないならデフォルト値
                return (int)280;
            }
            return (int)v;
        }

        /// <summary>
        /// カット用に石の直径へ加えるオフセット(sc)
        /// </summary>
        public int RhinestoneCutOffsetSC = 40;

        private RhinestoneManager()
        {
            // Must run before any size lookup, because every conversion reads stoneSizeMap.
            this.createStoneSizeInfo();
        }

        /// <summary>
        /// 最小SSサイズ
        /// </summary>
        /// <returns></returns>
        public int MinStoneSizeSS()
        {
            // Gives 6 with the current table.
            return this.StoneSizeSSList.Min();
        }

        /// <summary>
        /// 最大サイズ
        /// </summary>
        /// <returns></returns>
        public int MaxStoneSizeSS()
        {
            // Gives 48 with the current table.
            return this.StoneSizeSSList.Max();
        }

        #endregion

        /// <summary>
        /// オーダーメイドラインストーングループをバラす
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="ordermadeRhinestoneGroup"></param>
        public IFreeForm UngroupOrdermadeRhinestoneGroup(IManager manager, OrderMadeRhinestoneGroup ordermadeRhinestoneGroup)
        {
            // History stays off for the whole ungroup; undo information is instead posted by the
            // explicit remove and add messages at the end.
            manager.HistoryManager.Prohibit(true);
            try
            {
                //// 選択を解除
                manager.ClearSelection();
                // The stones are copied out before Items.Clear empties the group, so they can
                // still be removed and reported afterwards.
                var rhinestoneObjects = ordermadeRhinestoneGroup.Rhinestones.ToList();

                //// アレンジ対象を親に戻す
                var baseFreeForm = ordermadeRhinestoneGroup.GetArrangeBaseFreeForm() as BaseFreeForm;
                // The base shape is turned back into a normal cut line that takes its colors from
                // the first stone; when there are no stones, the base keeps its current look.
                if (baseFreeForm != null && rhinestoneObjects.Count > 0)
                {
                    var rhinestoneItem = rhinestoneObjects[0];

                    baseFreeForm.IsGuideLine = false;

                    baseFreeForm.SetLineCutDraw(LineProperty.CutDrawType.Cut);
                    baseFreeForm.SetFillColor(rhinestoneItem.FillColor);
                    baseFreeForm.SetStrokeColor(rhinestoneItem.StrokeColor);
                    baseFreeForm.SetLineType(LineProperty.LineType.Line);
                }

                // The container has to be found while the group is still inside it.
                var parent = manager.FindContainer(ordermadeRhinestoneGroup);
                ordermadeRhinestoneGroup.Items.Clear();
                manager.GroupManager.Items.Remove(ordermadeRhinestoneGroup);

                // 1> Z順を直す
                var targetZIndex = parent.Items.IndexOf(ordermadeRhinestoneGroup);
                // Bracketing the removal and move keeps Z-index updates on hold until both are
                // done, then Sort recalculates them once.
                ZIndexSolver.BeginUpdate();
                try
                {
                    parent.Items.Remove(ordermadeRhinestoneGroup);
                    // The base shape is placed at the index the group held, so it takes over the
                    // group's place in the stacking order.
                    parent.Items.Move(targetZIndex, baseFreeForm);
                }
                finally
                {
                    ZIndexSolver.EndUpdate();
                    ZIndexSolver.Sort(manager);
                }

                // 図形を削除
                foreach (var item in rhinestoneObjects)
                {
                    // The stones are removed from the canvas; they are not put back into the
                    // parent.
                    item.FastRemove();
                }
                // アンドゥメッセージ送信
                {
                    // Messages are sent in this order: stones and base leave the group, the group
                    // leaves the parent, and the base is added to the parent.
                    SCObjectContainerUtils.FastSendRemoveMessage(manager, ordermadeRhinestoneGroup, rhinestoneObjects.ToList<IScanCanvasObject>());
                    SCObjectContainerUtils.FastSendRemoveMessage(manager, ordermadeRhinestoneGroup, baseFreeForm);
                    SCObjectContainerUtils.FastSendRemoveMessage(manager, parent, ordermadeRhinestoneGroup);
                    SCObjectContainerUtils.SendAddMessage(manager, parent, baseFreeForm);
                }
                // Null when the group's arrange base is not a BaseFreeForm.
                return baseFreeForm;
            }
            finally
            {
                manager.HistoryManager.Unprohibit(true);
            }
        }

        /// <summary>
        /// 階層を持った高速なグループ解除
        /// </summary>
        /// <param name="manager"></param>
        private void nestedUngroup(IManager manager)
        {
            // Repeats while any selected item is still a group, so groups nested several levels
            // deep are flattened one call at a time.
            while (manager.SelectionManager.Items.Any(obj => obj.IsGroup()))
            {
                manager.GroupImpl.Ungrouping(); // 高速Ungroup
            }
        }

        #region 自動敷き詰め処理の呼び出し

        /// <summary>
        /// 自動敷き詰め処理を実行します
        /// 当処理はUnDo処理に対応していません
        /// </summary>
        public FreeFormRhinestoneResult ArrangeRhinestoneData(IManager manager, RhinestoneArrrangementParam arrrangementParam,
            FreeFormRhinestoneParams freeFormRhinestoneParams, string rhinestoneGroupName = "")
        {
            // Each entry pairs the source shapes for one arrangement with the stones built for
            // them.
            var creationTarget = new List<KeyValuePair<IFreeForm[], IFreeForm[]>>();

            manager.HistoryManager.Prohibit(true);
            try
            {
                //// 図形をUnGroup
                var selObj = manager.SelectionManager.Items;
                manager.SelectionImpl.ClearAndSelect(selObj.ToArray());
                // The sorted shape list is captured before ungrouping, because the selection no
                // longer gives these shapes once the groups are broken up.
                var freeForms = FreeFormOrderUtility.GetSortedFreeForms(manager, manager.SelectionManager.Items); // Groupをばらした後では取れない
                var sortedFreeForms = freeForms.ToList();

                this.nestedUngroup(manager);

                //// アレンジ
                foreach (var obj in sortedFreeForms)
                {
                    // ラインストーン同時配置はだめ
                    if (obj is RhinestoneFreeForm)
                    {
                        // Existing stones are never used as a base for new stones.
                        continue;
                    }

                    // Each shape gets its own build, so every shape can become its own group
                    // later.
                    var rhinestoneResult = new FreeFormRhinestoneBuilder(manager).Build(new IScanCanvasObject[]{ obj },
                        arrrangementParam, freeFormRhinestoneParams);

                    if (!rhinestoneResult.Success)
                    {
                        // The first failure is returned at once; pairs already built are not
                        // grouped, and history is turned back on by the finally block.
                        return rhinestoneResult;
                    }
                    creationTarget.Add(new KeyValuePair<IFreeForm[], IFreeForm[]>(rhinestoneResult.Source.ToArray(), rhinestoneResult.Target.ToArray()));
                }

                //// ラインストーングループを作る
                foreach (var kvp in creationTarget)
                {
                    // Only the first source shape becomes the group's base; any further sources in
                    // the pair are not added to the group.
                    var source = kvp.Key.FirstOrDefault();
                    if (source != null)
                    {
                        // Null when the shape produced no stones, in which case no name or
                        // parameters are stored.
                        var ordermade = this.createOrdermadeRhinestoneGroup(manager, source, kvp.Value);
                        if (ordermade != null)
                        {
                            // A copy is stored, so later changes to the caller's parameter object
                            // do not affect the group.
                            ordermade.ArrrangementParam = new RhinestoneArrrangementParam(arrrangementParam);
                            if (!string.IsNullOrEmpty(rhinestoneGroupName)) { ordermade.Name = rhinestoneGroupName; }
                        }
                    }
                }
            }
            finally
            {
                manager.HistoryManager.Unprohibit(true);
            }

            // Built from every collected pair, including those whose group came back null.
            return new FreeFormRhinestoneResult(
                    creationTarget.SelectMany(keyValue => keyValue.Key), // ターゲットとなった図形
                    creationTarget.SelectMany(keyValue => keyValue.Value) // 小ストーン
                );
        }

        private RhinestoneGroup createOrdermadeRhinestoneGroup(IManager manager, IFreeForm baseFreeForm,
            IFreeForm[] rhinestones)
        {
            RhinestoneGroup ret = null;

            manager.HistoryManager.Prohibit(true);
            try
            {
                manager.ClearSelection();

                // The selection is already cleared at this point, even when null is returned for
                // an empty stone list.
                if (rhinestones.Length == 0)
                {
                    return null;
                }

                var parent = manager.FindContainer(baseFreeForm);
                if (parent != null)
                {
                    // The base shape leaves its container first, so it ends up only inside the new
                    // group.
                    parent.Items.Remove(baseFreeForm);
                }

                var items = new List<IScanCanvasObject>();

                // The base shape comes first in the item list, ahead of all the stones.
                items.Add(baseFreeForm);
                items.AddRange(rhinestones);

                // The cast assumes this group type always produces a RhinestoneGroup.
                ret = (RhinestoneGroup)manager.GroupImpl.FastGrouping("", true, items, ScanCanvas.Group.GroupType.RhinestoneGroup_OrderMade);
            }
            finally
            {
                manager.HistoryManager.Unprohibit(true);
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// 対象のラインストーンを追加
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="point"></param>
        /// <param name="unit"></param>
        /// <param name="ss"></param>
        /// <param name="strokeColor"></param>
        /// <param name="fillColor"></param>
        public void AddRhinestone(IManager manager, DoublePoint point, ScanCanvas.Geometry.UnitConverter.Unit unit,
            int ss = 10, string fillColor = null, string strokeColor = null)
        {
            // The circle carries the SS value and a fixed radius; the actual size is set
            // afterwards by stretching to the table diameter.
            var svgString = String.Format("<svg><circle ss=\"{0}\" r=\"6.803\"/></svg>", ss.ToString());
            var buildResult = FreeFormBuilder.BuildFromSvg(manager, svgString, false);
            foreach (var freeForm in buildResult.FreeForms)
            {
                // Each color string is parsed with the common pen color passed as the alternative
                // value, and the result is stored as ARGB.
                freeForm.FillColor = ColorTranslator.FromHtml(fillColor, ScanCanvas.Figure.FreeFormCommonSetting.Instance.Pen.FillColor, false).ToArgb();
                freeForm.StrokeColor = ColorTranslator.FromHtml(strokeColor, ScanCanvas.Figure.FreeFormCommonSetting.Instance.Pen.StrokeColor, false).ToArgb();
            }
            // The stone is added to the canvas first; the stretch and move that follow go through
            // the manager rather than through the figure itself.
            manager.SCObjectImpl.AddFreeFormToCanvasWorkArea(buildResult.FreeForms, manager.EditModeManager.EditMode.Group, true);
            int diameter = GetRhinestoneDiameter(ss);

            // Stretches to the table diameter in sc, so the sizing does not depend on the circle's
            // radius in the SVG.
            manager.SCObjectImpl.StretchBySizeForGroup(diameter, diameter, ScanCanvas.Figure.PointPosition.TopLeft, ScanCanvas.Geometry.UnitConverter.Unit.sc);
            // Centers the stone on the point, read in the caller's unit.
            manager.SCObjectImpl.MoveByCentralCoordinate(point.X, point.Y, unit);
        }

        /// <summary>
        /// 対象のラインストーンを配置
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="point"></param>
        /// <param name="unit"></param>
        /// <param name="ss"></param>
        /// <param name="strokeColor"></param>
        /// <param name="fillColor"></param>
        public IFreeForm CreateRhinestoneFreeForm(IManager manager, DoublePoint point, ScanCanvas.Geometry.UnitConverter.Unit unit,
            int ss = 10, string fillColor = null, string strokeColor = null)
        {
            // Builds the same circle as AddRhinestone, but sizes and moves each figure directly
            // and never adds it to the canvas.
            var svgString = String.Format("<svg><circle ss=\"{0}\" r=\"6.803\"/></svg>", ss.ToString());
            var buildResult = FreeFormBuilder.BuildFromSvg(manager, svgString, false);
            foreach (var freeForm in buildResult.FreeForms)
            {
                freeForm.FillColor = ColorTranslator.FromHtml(fillColor, ScanCanvas.Figure.FreeFormCommonSetting.Instance.Pen.FillColor, false).ToArgb();
                freeForm.StrokeColor = ColorTranslator.FromHtml(strokeColor, ScanCanvas.Figure.FreeFormCommonSetting.Instance.Pen.StrokeColor, false).ToArgb();
                int diameter = GetRhinestoneDiameter(ss);

                freeForm.StretchBySize(diameter, diameter, ScanCanvas.Figure.PointPosition.TopLeft, ScanCanvas.Geometry.UnitConverter.Unit.sc);
                freeForm.MoveByCentralCoordinate(point.X, point.Y, unit);
            }
            // Null when the SVG produced no figure.
            return buildResult.FreeForms.FirstOrDefault();
        }

        /// <summary>
        /// 配置済みのラインストーンが選択された場合、選択対象をオーダーメイドラインストーングループに置き換え
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IScanCanvasObject GetSelectionObject(IManager manager, IScanCanvasObject obj)
        {
            // A stone inside an order-made group resolves to the whole group, so a click on one
            // stone selects the entire arrangement.
            var g = manager.GroupManager.FindGroup(obj);
            return (g != null && g.IsOrderMadeRhinestoneGroup()) ? g : obj;
        }

        /// <summary>
        /// サイズの変更
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public static bool CanResizeRhinestone(IManager manager)
        {
            // 配置できなければアウト
            if (manager.SelectionManager == null)
            {
                return false;
            }
            // An empty selection never qualifies.
            if (manager.SelectionManager.Count == 0)
            {
                return false;
            }
            // A single order-made group qualifies on its own, even though it contains stones.
            if (IsOrderMadeRhinestoneSingleSelect(manager) == true)
            {
                return true;
            }

            // 自動敷き詰め対象プロパティ配置されるラインストーンが選択されているか？
            return manager.SelectionManager.Items.All(obj =>
                    {
                        // Every item must pass all three checks: it is not a stone, not a
                        // rhinestone group, and, if it is a group, it has no rhinestone contents.
                        var result = !(obj is RhinestoneFreeForm);
                        if (result) { result = !obj.IsRhinestoneGroup(); };
                        if (result && obj.IsGroup()) { result = !obj.AsGroup().HasRhinestoneContents(); }
                        return result;
                    });
        }

        /// <summary>
        /// 自動敷き詰め可能か
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public static bool CanArrangeRhinestone(IManager manager)
        {
            // Uses exactly the same rule as resizing.
            return CanResizeRhinestone(manager);
        }

        /// <summary>
        /// オーダーメイドラインストーングループ１つが選択されているかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsOrderMadeRhinestoneSingleSelect(IManager manager)
        {
            // True only when exactly one item is selected.
            if (manager == null || manager.SelectionManager == null ||
                manager.SelectionManager.Count == 0 || manager.SelectionManager.Count != 1)
            {
                return false;
            }

            var obj = manager.SelectionManager.Items.FirstOrDefault();
            return obj.IsOrderMadeRhinestoneGroup();
        }

        /// <summary>
        /// ラインストーンの再配置が可能かどうか
        /// </summary>
        /// <returns></returns>
        public static bool CanRearrangeRhinestone(IManager manager)
        {
            // Rearranging needs exactly one selected order-made group.
            return IsOrderMadeRhinestoneSingleSelect(manager);
        }

        /// <summary>
        /// レイヤー内の全ラインストーンを得る
        /// </summary>
        public static IList<RhinestoneFreeForm> AllRhinestoneFreeFormsInLayer(ILayer layer)
        {
            return RhinestoneFreeFormsInGroup(layer.Items.Items);
        }

        /// <summary>
        /// 選択物内の全ラインストーンを得る
        /// </summary>
        public static IList<RhinestoneFreeForm> RhinestoneFreeFormsInSelectedItems(IManager manager)
        {
            return RhinestoneFreeFormsInGroup(manager.SelectionManager.Items);
        }
		
        private static IList<RhinestoneFreeForm> RhinestoneFreeFormsInGroup(IEnumerable<IScanCanvasObject> items)
        {
            return items.SelectMany(obj =>
            {
                if (obj.IsGroup())
                {
                    return RhinestoneFreeFormsInGroup(obj.AsGroup().Items.Items);
                }
                // Groups are searched recursively at any depth; pierce stones and items that are
                // not stones give empty results.
                return (obj.IsFreeForm() && obj is RhinestoneFreeForm && !(obj.AsFreeForm()).IsPierce) ? new[] { obj as RhinestoneFreeForm } : new RhinestoneFreeForm[0];
            }).ToList();
        }
    }
}
