/*
 * Holds the panel-splitting settings for a canvas and turns them into output, with the properties
 * reading and writing through a TileSetting. GetTiledFCMFiles resizes the canvas, walks the grid
 * of panels, and lets a TilingCreator fill each one. It then saves FCM data and a thumbnail for
 * each non-empty panel. GetTilingThumbnail draws a preview of the whole layout, and
 * ExportTilingFiles writes that preview and the saved panels to a folder. Both generating methods
 * edit the live canvas under a HistoryProhibitManager with messages off, then discard their edits
 * by cancelling history.
 */
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using ScanCanvas.Tiling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 画像結合の設定を管理するクラス
    /// </summary>
    public class TilingSettingManager
    {
        /// <summary>
        /// 分割の設定
        /// </summary>
        public TileSetting TileSetting { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TilingSettingManager()
        {
            TileSetting = new TileSetting();
        }

        /// <summary>
        /// タイル張りする設定のキャンバスサイズ
        /// </summary>
        public CanvasAreaType? TilingSize
        {
            get
            {
                return CanvasAreaSizeManager.Instance.GetAreaTypeFromCanvasType(TileSetting.TilingSize);
            }
            set
            {
                // The value is always stored as the portrait mat type; a null value fails the
                // cast.
                TileSetting.TilingSize = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType((CanvasAreaType)value, CanvasAreaDirection.Portrait);
            }
        }

        /// <summary>
        /// 出力ファイル名
        /// </summary>
        public string FileName
        {
            get
            {
                return TileSetting.FileName;
            }
            set
            {
                TileSetting.FileName = value;
            }
        }

        /// <summary>
        /// 周期切る範囲設定
        /// </summary>
        public double Overlap
        {
            get
            {
                return TileSetting.Overlap;
            }
            set
            {
                TileSetting.Overlap = value;
            }
        }

        /// <summary>
        /// ウィーディングボックスを付ける設定
        /// </summary>
        public bool AddWeedingBox
        {
            get
            {
                return TileSetting.AddWeedingBox;
            }
            set
            {
                TileSetting.AddWeedingBox = value;
            }
        }

        /// <summary>
        /// ウィーディングボックスの間隔
        /// </summary>
        public double? WeedingSpacing
        {
            get
            {
                // While weeding boxes are off, the getter returns null and the setter drops the
                // value, so turn AddWeedingBox on before setting a spacing. GetTiledFCMFiles
                // passes this value straight to TilingCreator.
                if (AddWeedingBox == false)
                {
                    return null;
                }
                return TileSetting.WeedingSpacing;
            }
            set
            {
                if (AddWeedingBox == false)
                {
                    return;
                }
                TileSetting.WeedingSpacing = (double)value;
            }
        }

        /// <summary>
        /// 分割後のパネル一覧のサムネイルを生成する
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="tilingResult"></param>
        /// <param name="size"></param>
        /// <param name="addSeperator"></param>
        /// <returns></returns>
        public string GetTilingThumbnail(IManager manager, List<TilingFCMDisplayObject> tilingResult, int size, bool addSeperator = true)
        {
            // Bounds are read before any temporary shapes are added. Every drawn rectangle is
            // placed relative to their top-left, and the thumbnail renders exactly this rectangle.
            var area = TileSetting.GetBoundsForFcm(manager);
            using (new HistoryProhibitManager(manager.HistoryManager))
            {
                manager.ClearSelection();
                manager.MessageCenter.Enabled = false;
                // Preview shapes go on a temporary layer that is removed before history is
                // cancelled.
                var layer = manager.LayerManager.Create("_Thumbnail_");
                if (addSeperator)
                {
                    // Item1 is the column count and Item2 the row count, as GetTiledFCMFiles uses
                    // them. Item3 is the rectangle whose size and origin the panels are laid out
                    // from.
                    var tilingInfo = TileSetting.GetTilingCount(manager);
                    var height = TileSetting.GetRollFeederHeight(tilingInfo.Item3);
                    var tileLine = new List<IFreeForm>();
                    // Starting at 1 draws one strip per boundary between neighbours: with 3 rows,
                    // i takes the values 1 and 2.
                    for (int i = 1; i < tilingInfo.Item2; i++)
                    {
                        //Swap x and y
                        var vArea = TileSetting.GetOverlapAreaX(i, tilingInfo.Item3.Width);
                        vArea = vArea.Move(area.TopLeft);
                        var vPath = new PathSegmentCollections(new[] { PathSegmentCollection.FromRect(vArea) });
                        tileLine.Add(FreeFormBuilder.Create(manager, true, vPath));
                    }
                    for (int i = 1; i < tilingInfo.Item1; i++)
                    {
                        //Swap x and y
                        var vArea = TileSetting.GetOverlapAreaY(i, tilingInfo.Item3.Height);
                        vArea = vArea.Move(area.TopLeft);
                        var vPath = new PathSegmentCollections(new[] { PathSegmentCollection.FromRect(vArea) });
                        tileLine.Add(FreeFormBuilder.Create(manager, true, vPath));
                    }
                    foreach (var line in tileLine)
                    {
                        line.SetFillColor(0x0FFF0000);
                        line.SetStrokeColor(0xFFFF0000);
                    }
                    var tiles = new List<IFreeForm>();
                    for (int i = 0; i < tilingInfo.Item2; i++)
                    {
                        for (int j = 0; j < tilingInfo.Item1; j++)
                        {
                            // A cell gets a cover when no result matches row i and column j, or
                            // when the first match has no FCM data. GetTiledFCMFiles leaves no FCM
                            // data for panels that are empty but have errors.
                            if (tilingResult.Any(t => t.Check(i, j)) == false || tilingResult.First(t => t.Check(i, j)).FcmRet == null)
                            {
                                //Swap x and y
                                var vArea = TileSetting.GetTilingArea(j, i, height);
                                // The cover is inflated by minus the overlap. Cells on the outer
                                // edge are then pushed out by Overlap + 500 on that side: with
                                // Overlap 10, a first-row cover's Top is reduced by a further 510.
                                vArea = vArea.Inflate(-TileSetting.Overlap);
                                vArea = vArea.Move(area.TopLeft);
                                if (i == 0)
                                    vArea.Top -= TileSetting.Overlap + 500.0;
                                if (j == 0)
                                    vArea.Left -= TileSetting.Overlap + 500.0;
                                if (i == tilingInfo.Item2 - 1)
                                    vArea.Bottom += TileSetting.Overlap + 500.0;
                                if (j == tilingInfo.Item1 - 1)
                                    vArea.Right += TileSetting.Overlap + 500.0;
                                var vPath = new PathSegmentCollections(new[] { PathSegmentCollection.FromRect(vArea) });
                                var vRect = FreeFormBuilder.Create(manager, true, vPath);
                                vRect.SetFillColor(0xFFF2F2F2);
                                vRect.SetStrokeColor(0x00000000);
                                tiles.Add(vRect);
                            }
                        }
                    }
                    // AddFreeFormToCanvas places shapes on the selected layer, so the temporary
                    // layer is selected for the call and layer 0 is reselected afterwards.
                    manager.LayerManager.Selected = layer;
                    manager.SCObjectImpl.AddFreeFormToCanvas(tiles.Union(tileLine).ToArray(), null, false);
                    manager.LayerManager.Selected = manager.LayerManager.Layers[0];
                }
                // NeedCancelHistory is false because this method cancels history itself once the
                // layer is gone. The returned string is Base64 image data, which ExportTilingFiles
                // decodes.
                var path = manager.ThumbnailCreator.CreateFCMXThumbnail(new ThumbnailSetting()
                {
                    Area = ThumbnailSetting.ThumbnailArea.ThumbnailRect,
                    ThumbnailRect = area,
                    MaxSize = size,
                    AlignMarkVisible = false,
                    BackColor = 0xFFFFFFFF,
                    BorderColor = 0x00000000,
                    HideImage = true,
                    MonoImage = true,
                    StrokeThickness = 0.5,
                    NeedCancelHistory = false,
                });
                manager.LayerManager.Remove(layer);
                manager.MessageCenter.Enabled = true;
                manager.HistoryManager.Cancel();
                return path;
            }
        }

        /// <summary>
        /// 分割後のパネル一覧を
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public List<TilingFCMDisplayObject> GetTiledFCMFiles(IManager manager)
        {
            var result = new List<TilingFCMDisplayObject>();
            using (new HistoryProhibitManager(manager.HistoryManager))
            {
                manager.ClearSelection();
                manager.MessageCenter.Enabled = false;
                var tilingInfo = TileSetting.GetTilingCount(manager);
                // Every panel is given the same name together with its own row and column.
                string name = TileSetting.FileName;
                // The original canvas type and size are kept so they can be restored after all
                // panels are built.
                var originType = manager.CanvasManager.Type;
                var originSize = manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSize;
                var height = TileSetting.GetRollFeederHeight(tilingInfo.Item3);
                // Each panel is built on a canvas of the FCM type, square at the roll feeder
                // height in millimetres.
                CanvasSettingManager.Instance.SetCanvasType(manager, TileSetting.TypeForFCM, height, height, UnitConverter.Unit.mm);
                for (int row = 0; row < tilingInfo.Item2; row++)
                {
                    for (int col = 0; col < tilingInfo.Item1; col++)
                    {
                        var part = TileSetting.GetTilingArea(col, row, height);
                        // Panel areas are moved to the origin of Item3, while the preview moves
                        // them to the canvas bounds' top-left instead.
                        part = part.Move(tilingInfo.Item3.TopLeft);
                        // A new TilingCreator is created and disposed for each cell. It receives
                        // every free form on the layer, the panel area and the weeding spacing,
                        // which is null when weeding boxes are off.
                        using (var tiler = new TilingCreator(manager, manager.GetAllObjectsOnLayer<IFreeForm>().ToList(), part, WeedingSpacing))
                        {
                            // An empty selected layer after the creator runs means the panel holds
                            // nothing, so the panel is skipped. It is recorded, with a null
                            // thumbnail and null data, only when errors occurred, so error-free
                            // empty panels never appear in the result.
                            if (manager.LayerManager.Selected.Items.Items.Count == 0)
                            {
                                if (tiler.Errors.Count != 0)
                                {
                                    result.Add(new TilingFCMDisplayObject(name, row, col, tiler.Errors,
                                        null, null));
                                }
                                continue;
                            }
                            // The FCM data and a whole-canvas thumbnail of at most 182 by 212 are
                            // both taken from the canvas as the creator left it, before it is
                            // disposed.
                            var fcmval = FcmManager.Instance.SaveFcmData(manager);
                            var thumbnail = manager.ThumbnailCreator.CreateFCMXThumbnail(
                                new ThumbnailSetting()
                                {
                                    Area = ThumbnailSetting.ThumbnailArea.WholeCanvas,
                                    MaxWidth = 182,
                                    MaxHeight = 212,
                                    BackColor = 0xFFFFFFFF,
                                    BorderColor = 0xFFB4B4B4,
                                    MatVisible = true,
                                    HideImage = true,
                                    MonoImage = true,
                                    StrokeThickness=0.5,
                                    NeedCancelHistory = false
                                });
                            result.Add(new TilingFCMDisplayObject(name, row, col, tiler.Errors, thumbnail, fcmval));
                        }
                    }
                }
                manager.MessageCenter.Enabled = true;
                manager.HistoryManager.Cancel();
                CanvasSettingManager.Instance.SetCanvasType(manager, originType, originSize.W, originSize.H);
            }
            return result;
        }

        /// <summary>
        /// 分割した画像をエクスポートを行う
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool ExportTilingFiles(IManager manager, List<TilingFCMDisplayObject> result)
        {
            // Warnings from the results are shown but do not stop the export.
            var dialogService = CDI.Resolve<IMessageDialogService>();
            var warning = result.GetWarning();
            if (string.IsNullOrEmpty(warning) == false)
            {
                dialogService.ShowTilingWarning(warning);
            }

            var foldername = Mvx.Resolve<IFileDialogService>().ShowFolderBrowserDialog(null, RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_EXPORT_FCM_FILE_SELECT);
            // A cancelled or empty folder choice returns false before anything is written.
            if (string.IsNullOrEmpty(foldername))
            {
                return false;
            }

            var excFlag = true;

            // The metadata preview has a maximum size of 512 and is drawn without overlap strips
            // or cover tiles. sizeInfo is true only for the L_731x1016 mat.
            var thumbnail = GetTilingThumbnail(manager, result, 512, false);
            var sizeInfo = TileSetting.TilingSize == CanvasMatType.L_731x1016;
            var metaData = BinFile.Create(Convert.FromBase64String(thumbnail), sizeInfo);
            // The result converts to a success flag and carries an optional error code; a missing
            // code is shown as FileUnknownError.
            var ret = Mvx.Resolve<IFileService>().WriteAllByte(Path.Combine(foldername, "setting.bin"), metaData);
            if (!ret)
            {
                dialogService.ShowError(ret.ErrorCode == null ? ErrorCode.FileUnknownError : (ErrorCode)ret.ErrorCode);
                excFlag = false;
            }

            // Only results whose FCM save reported success are written; failed or empty panels are
            // skipped without a message. A failed write shows an error and clears excFlag, but the
            // loop goes on writing the rest, so the method returns false if any write failed.
            foreach (var file in result.Where(res => res.FcmRet?.Success == true))
            {
                ret = Mvx.Resolve<IFileService>().WriteAllByte(Path.Combine(foldername, file.FileName), file.FcmRet.Data);
                if (!ret)
                {
                    dialogService.ShowError(ret.ErrorCode == null ? ErrorCode.FileUnknownError : (ErrorCode)ret.ErrorCode);
                    excFlag = false;
                }
            }

            return excFlag;
        }
    }
}
