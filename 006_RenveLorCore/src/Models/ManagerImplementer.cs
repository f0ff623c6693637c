/*
 * Extension methods on the canvas manager for adding content: SVG-based default content, image
 * elements from base64 data, bytes or a file path, and pasted objects or SVG free forms placed
 * relative to the work area. The image overloads chain toward the base64 version, which builds the
 * free form, sizes it, moves it and adds it to the group in edit mode. Adding SVG default content
 * first ends text editing and checks the editing depth. It then builds, adds, groups or selects,
 * and positions the new forms inside a history-prohibit scope. The work-area methods shift each
 * added object by the offset between the add origin and the work area's top-left corner.
 */
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Structures;
using System;
using System.Linq;
using static ScanCanvas.Figure.LineProperty;

namespace RenveLor.Core.Models
{
    public static class ManagerImplementer
    {
        /// <summary>
        /// 現在の選択階層を取得.
        /// </summary>
        public static int GetSelectedItemHierarchy(this IManager manager)
        {
            int count = 1;//再下層は1

            var parent = manager.EditModeManager.EditMode.Group;
            // Each loop step counts one enclosing group, walking up through FindGroup until it
            // returns null. For example, an edit-mode group whose lookup yields one further group
            // and then null gives 3.
            while (parent != null)
            {
                count++;
                parent = manager.GroupManager.FindGroup(parent);
            }
            return count;
        }

        public static void AddDefaultContent(this IManager manager, ObjectData objectData, DropPoint? point = null)
        {
            // Any open text edit is ended first, ahead of the special-group and depth checks.
            manager.TextObjectCanvasManager.EndTextEdit();

            // スペシャルグループの解除
            manager.SelectionImpl.CheckSpecialGroup();

            //階層チェック
            if (GetSelectedItemHierarchy(manager) >= 4
                && SvgParser.ParseXml(objectData.SvgData, manager).PathDataList.Count > 1)
            {
                // The add is refused only when the editing depth is 4 or more and the SVG parses
                // to more than one path; a single-path SVG is still added at that depth. The error
                // is shown and recorded as an analytics event before returning.
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E90003);
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
                    GoogleAnalyticsConsts.GACategory_PC_Main
                    , GoogleAnalyticsConsts.GAAction_Error
                    , ErrorCode.E90003.ToString()
                    , 1);

                //モーダルなのでここに戻ってくるはず
                return;
            }

            using (new HistoryProhibitManager(manager.HistoryManager))
            {
                // All building, adding, grouping and moving below happen inside the
                // HistoryProhibitManager scope, which is disposed when the block ends.
                var svgBuildResult = FreeFormBuilder.BuildFromSvg(manager, objectData.SvgData);

                //ドローデータの場合はカットに
                foreach (var f in svgBuildResult.FreeForms)
                {
                    // Forms whose category makes isDrawContents true are set to Cut; the rest keep
                    // the line property the builder gave them.
                    if (isDrawContents(objectData.ObjectCategoryId))
                    {
                        f.LineProp.CutDraw = CutDrawType.Cut;
                    }
                }

                //オブジェクトを追加
                manager.SCObjectImpl.AddFreeFormToCanvasWorkArea(svgBuildResult.FreeForms, manager.EditModeManager.EditMode.Group, true);

                //また、グルーピング
                if (svgBuildResult.FreeForms.Length > 1)
                {
                    //ラインデータの場合はラインでグルーピング
                    if (objectData.ObjectCategoryId == 5)
                    {
                        // Several forms are grouped together: category 5 uses a Line group, and
                        // any other category uses a Basic group.
                        manager.GroupImpl.FastGrouping("", true, svgBuildResult.FreeForms.ToList<IScanCanvasObject>(), ScanCanvas.Group.GroupType.Line);
                    }
                    else
                    {
                        manager.GroupImpl.FastGrouping("", true, svgBuildResult.FreeForms.ToList<IScanCanvasObject>(), ScanCanvas.Group.GroupType.Basic);
                    }
                }
                else
                {
                    //選択対象. 最前面
                    //0.5.2082.5 モーダル表示される前に選択できている必要がある
                    manager.ClearSelection();
                    // A single form is not grouped. Instead, the selection is cleared, set to the
                    // new form, updated, and its status refreshed, in that order.
                    manager.SelectionManager.Select(svgBuildResult.FreeForms);
                    manager.SelectionManager.Update();
                    manager.SelectionImpl.SetSelectionStatus();
                }

                if (point.HasValue)
                {
                    var mp = point.Value;
                    var dp = new DoublePoint(mp.X, mp.Y);

                    //selectはupdateされているので取得できる
                    var origin = manager.CanvasManager.CanvasView.Pos;
                    // The drop point is in millimetres, so the canvas view position is converted
                    // from SC to millimetres and subtracted. For example, a drop at (50, 40) with
                    // the view at (10, 5) mm moves the centre to (40, 35).
                    dp.X -= UnitConverter.FromSC(origin.X, UnitConverter.Unit.Millimeter);
                    dp.Y -= UnitConverter.FromSC(origin.Y, UnitConverter.Unit.Millimeter);
                    manager.SCObjectImpl.MoveByCentralCoordinate(dp.X, dp.Y, UnitConverter.Unit.Millimeter);
                }
            }
        }

        private static bool isDrawContents(int categoryId)
        {
            // Category ids 9 and 7 are the only ones treated as draw contents.
            if (categoryId == 9 || categoryId == 7)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// キャンバスにイメージ要素を追加する。
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="base64Image"></param>
        /// <param name="x">aw上での座標</param>
        /// <param name="y">aw上での座標</param>
        /// <param name="width">px</param>
        /// <param name="height">px</param>
        /// <returns></returns>
        public static IFreeForm AddImageElement(this IManager manager, String base64Image,
            double x, double y, double width, double height, UnitConverter.Unit unit)
        {
            // The image is built from base64 data, stretched from its left-top corner to width by
            // height, and then moved to (x, y), all in the given unit. Only after that is it added
            // to the edit-mode group.
            var guide = new FreeFormBuilder(FigureType.Image, base64Image).Build(manager);
            guide.StretchBySize(width, height, PointPosition.LeftTop, unit);
            guide.Move(x, y, unit);
            manager.CanvasManager.AddFreeForm(guide, manager.EditModeManager.EditMode.Group, true, true, true);
            return guide;
        }

        /// <summary>
        /// キャンバスにイメージ要素を追加する。
        /// 読み込んだ画像データのサイズで追加される。
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="image"></param>
        /// <param name="x">aw上での座標</param>
        /// <param name="y">aw上での座標</param>
        /// <param name="width">px</param>
        /// <param name="height">px</param>
        /// <returns></returns>
        public static IFreeForm AddImageElement(this IManager manager, byte[] image,
            double x, double y, double width, double height, UnitConverter.Unit unit = UnitConverter.Unit.sc)
        {

            // Converts the bytes to base64 and delegates; unit defaults to SC.
            return AddImageElement(manager, System.Convert.ToBase64String(image),
                        x, y, width, height, unit);
        }

        /// <summary>
        /// キャンバスにイメージ要素を追加する。
        /// 読み込んだ画像サイズがデフォルトで設置される。
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="imagePath">パス</param>
        /// <returns></returns>
        public static IFreeForm AddImageElement(this IManager manager, String imagePath, UnitConverter.Unit unit)
        {
            // Places the image at the manager's add origin through the file-path overload, which
            // takes the size from the image itself.
            var wh = manager.CanvasManager.OriginForAdd;
            return AddImageElement(manager, imagePath, wh.X, wh.Y, unit);
        }

        /// <summary>
        /// キャンバスにイメージ要素を追加する。
        /// 読み込んだ画像サイズがデフォルトで設置される。
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="imagePath">パス</param>
        /// <returns></returns>
        public static IFreeForm AddImageElement(this IManager manager, String imagePath,
            double x, double y, UnitConverter.Unit unit)
        {
            var imageService = MvvmCross.Platform.Mvx.Resolve<IImageTraceService>();
            //byte[]の読み込み
            var image = imageService.ReadImageByteData(imagePath);
            // A file that yields no bytes adds nothing and returns null.
            if (image == null)
                return null;

            var intSize = MvvmCross.Platform.Mvx.Resolve<IImageService>().GetImageSize(image);
            Dpi dpi = MvvmCross.Platform.Mvx.Resolve<IImageService>().GetDpi(image);

            // Pixel size divided by the per-axis DPI gives the physical size in SC, which is then
            // converted to the requested unit for width and height.
            double wSC = UnitConverter.PixelToSC(intSize.X, dpi.HorizontalDpi);
            double hSC = UnitConverter.PixelToSC(intSize.Y, dpi.VerticalDpi);

            return AddImageElement(manager, image,
                        x, y, UnitConverter.FromSC(wSC, unit), UnitConverter.FromSC(hSC, unit), unit);

        }

        /// <summary>
        /// 複数のScancanvasObjectをキャンバスの作業領域に貼り付ける
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="scanCanvasObjects">貼り付けるオブジェクト</param>
        public static void AddContentsToCanvasWorkarea(this IManager manager, IScanCanvasObject[] scanCanvasObjects, double x = 0.0, double y = 0.0)
        {
            // 貼り付け位置
            DoublePoint rect = manager.CanvasManager.OriginForAdd;
            // rect is the add origin expressed relative to the work area's top-left corner.
            rect = rect.SubXY(manager.CanvasManager.CanvasBack.WorkAreaFromCanvasOrigin.TopLeft.X, manager.CanvasManager.CanvasBack.WorkAreaFromCanvasOrigin.TopLeft.Y);

            // 対象グループの取得
            IGroup targetGroup = manager.EditModeManager.EditMode.Group;

            //貼り付けたオブジェクトを配置する。
            foreach (var scanCanvasObject in scanCanvasObjects)
            {
                var freeForm = scanCanvasObject as IFreeForm;
                if (freeForm != null)
                {
                    // Each free form is added on its own at offset (x, y).
                    manager.CanvasManager.AddFreeFormToWorkArea(new IFreeForm[] { freeForm }, targetGroup, x, y);
                }

                var group = scanCanvasObject as IGroup;
                if (group != null)
                {
                    // Groups go into the edit-mode group, or into the selected layer when no group
                    // is being edited.
                    manager.SCObjectImpl.AddGroupToCanvas((IBaseSCObjectContainer)targetGroup ?? manager.LayerManager.Selected, group, x, y);
                    (group as MultipleObjects).UpdateFigure();
                }

                // Every object is then shifted back by rect. For example, an add origin of (120,
                // 80) and a work area top-left of (20, 10) give rect (100, 70) and a shift of
                // (-100, -70). An object that is neither a free form nor a group is still shifted.
                scanCanvasObject.MoveBy(-rect.X, -rect.Y);
            }
        }

        public static void AddSVGToCanvasWorkarea(this IManager manager, IFreeForm[] freeForms)
        {
            // 対象グループの取得
            IGroup targetGroup = manager.EditModeManager.EditMode.Group;

            // Unlike AddContentsToCanvasWorkarea, all forms are added in one call before the
            // offset is computed and applied.
            manager.SCObjectImpl.AddFreeFormToCanvasWorkArea(freeForms, targetGroup, true);

            // 作業領域の左上を原点とした座標系に変換
            DoublePoint rect = manager.CanvasManager.OriginForAdd;
            rect = rect.SubXY(manager.CanvasManager.CanvasBack.WorkAreaFromCanvasOrigin.TopLeft.X, manager.CanvasManager.CanvasBack.WorkAreaFromCanvasOrigin.TopLeft.Y);

            //貼り付けたオブジェクトを配置する。
            foreach (var freeForm in freeForms)
            {
                // Each form is shifted by the same offset, for example (-100, -70) when the add
                // origin is (120, 80) and the work area starts at (20, 10).
                freeForm.MoveBy(-rect.X, -rect.Y);
            }
        }
    }
}
