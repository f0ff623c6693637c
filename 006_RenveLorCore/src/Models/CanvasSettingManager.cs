/*
 * Gives one shared entry point, through the lazily created Instance, for reading and changing a
 * canvas's mat type, size, grid, ruler, print marks, mat image and zoom on whichever IManager each
 * call passes in. The class keeps no canvas state of its own. It forwards to the manager's
 * CanvasManager or SelectionManager and converts lengths between the internal sc unit and the
 * screen unit held by UnitManager. SetScalePercent and the fit and zoom methods recompute the
 * ruler tick interval through SetRulerScale right after changing the zoom, so ruler and zoom stay
 * in step. The font methods pass straight through to the resolved font service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// キャンバス（マット種別、サイズ、グリッド、ルーラー、印刷マーク、マット画像、表示倍率）の設定。
    /// 長さは画面の単位(UnitManager.BaseUnit)でやりとりします。
    /// </summary>
    public class CanvasSettingManager
    {
        /// <summary>
        /// Created on first access to Instance and then reused; it is the only field, so every
        /// setting read or written here lives in the managers passed in.
        /// </summary>
        private static CanvasSettingManager instance;

        public static CanvasSettingManager Instance
        {
            get { return instance ?? (instance = new CanvasSettingManager()); }
        }

        public void SetCanvasType(IManager manager, CanvasMatType type, double? width = null, double? height = null, Unit? unit = null)
        {
            // Width and height take effect only when both have values; if either is missing, the
            // size-less overload runs and any single given dimension is ignored. A missing unit
            // falls back to the current screen unit, so (Free, 300, 200, null) sets a 300 by 200
            // area in BaseUnit.
            if (width.HasValue && height.HasValue)
            {
                manager.SetCanvasType(type, width.Value, height.Value, unit ?? UnitManager.Instance.BaseUnit);
            }
            else
            {
                manager.SetCanvasType(type);
            }
        }

        public CanvasAreaType GetCanvasAreaType(IEnumerable<IManager> managers)
        {
            // Only the first manager's mat type decides the area type; an empty sequence makes
            // First throw InvalidOperationException.
            return CanvasAreaSizeManager.Instance.GetAreaTypeFromCanvasType(managers.First().CanvasManager.Type);
        }

        public Rect GetCanvasArea(IManager manager)
        {
            return manager.CanvasManager.CanvasArea;
        }

        public double? GetCanvasAreaWidth(IManager manager)
        {
            // CanvasArea is held in sc, so it is converted to the screen unit before being
            // returned; the height getter below works the same way.
            return UnitManager.Instance.ConvertUnitFromSC(manager.CanvasManager.CanvasArea.Width);
        }

        public double? GetCanvasAreaHeight(IManager manager)
        {
            return UnitManager.Instance.ConvertUnitFromSC(manager.CanvasManager.CanvasArea.Height);
        }

        public bool IsFreeSize(IManager manager)
        {
            return manager.CanvasManager.Type == CanvasMatType.Free;
        }

        public bool IsRollFeederP(IManager manager)
        {
            return manager.CanvasManager.Type == CanvasMatType.RollFeederP;
        }

        public bool IsRollFeederL(IManager manager)
        {
            return manager.CanvasManager.Type == CanvasMatType.RollFeederL;
        }

        public bool IsRollFeeder(IManager manager)
        {
            return IsRollFeederP(manager) || IsRollFeederL(manager);
        }

        public bool IsFixedSize(IManager manager)
        {
            // Fixed size means neither Free nor either roll feeder orientation, so the None type
            // counts as fixed here.
            return !IsFreeSize(manager) && !IsRollFeeder(manager);
        }

        public bool IsDirectionAvailable(IManager manager)
        {
            return CanvasAreaSizeManager.Instance.IsDirectionAvailable(manager.CanvasManager.Type);
        }

        /// <summary>
        /// マットの代わりに作業領域だけのキャンバス（フリーサイズ、ロールフィーダー）か。その時マットの表示は切り替えられない
        /// </summary>
        public bool HasCanvasMat(IManager manager)
        {
            // True for Free, RollFeederP, RollFeederL and None; false for every other mat type,
            // because only those types are fixed size and not None.
            return !IsFixedSize(manager) || manager.CanvasManager.Type == CanvasMatType.None;
        }

        public bool GetPrintMarkVisible(IManager manager)
        {
            return manager.CanvasManager.AlignMarkVisible;
        }

        public void SetPrintMarkVisible(IManager manager, bool visible)
        {
            manager.CanvasManager.AlignMarkVisible = visible;
        }

        public bool GetMatImageVisible(IManager manager)
        {
            return manager.CanvasManager.MatVisible;
        }

        public void SetMatImageVisible(IManager manager, bool visible)
        {
            manager.CanvasManager.MatVisible = visible;
        }

        public bool GetGridVisible(IManager manager)
        {
            return manager.CanvasManager.GridVisible;
        }

        public void SetGridVisible(IManager manager, bool visible)
        {
            manager.CanvasManager.GridVisible = visible;
        }

        public double? GetGridSize(IManager manager)
        {
            var canvas = manager.CanvasManager;
            // The grid size is stored with its own unit, so it is first turned into sc and then
            // into the screen unit; a size entered as 10 in one unit still reads back correctly
            // after BaseUnit changes.
            return UnitManager.Instance.ConvertUnitFromSC(canvas.GridSize.ToSC(canvas.GridSizeUnit));
        }

        public bool SetGridSize(IManager manager, double? size)
        {
            // Null, zero and negative sizes are rejected with false and leave the current grid
            // size untouched.
            if (!size.HasValue || size.Value <= 0)
            {
                return false;
            }

            // The value is stored together with the screen unit it was entered in, and GetGridSize
            // converts from that unit later.
            manager.CanvasManager.SetGridSize(size.Value, UnitManager.Instance.BaseUnit);
            return true;
        }

        public bool GetGridSnapEnable(IManager manager)
        {
            return manager.CanvasManager.IsGridSnap;
        }

        public void SetGridSnapEnable(IManager manager, bool enable)
        {
            manager.CanvasManager.IsGridSnap = enable;
        }

        public bool GetRulerVisible(IManager manager)
        {
            return manager.CanvasManager.RulerVisible;
        }

        public void SetRulerVisible(IManager manager, bool visible)
        {
            manager.CanvasManager.RulerVisible = visible;
        }

        public void SetRulerUnit(IManager manager)
        {
            manager.CanvasManager.RulerUnit = UnitManager.Instance.BaseUnit;
        }

        /// <summary>
        /// 縮小表示ではルーラーの目盛り間隔を広げます
        /// </summary>
        public void SetRulerScale(IManager manager)
        {
            // Widens the ticks by the whole factor that undoes a zoom-out: at 40% the ratio 100/40
            // = 2.5 rounds up to 3, while at 200% ceil(0.5) = 1, and Math.Max keeps the result
            // from falling below 1.
            manager.CanvasManager.RulerScale = Math.Max(1, (int)Math.Ceiling(100.0 / manager.CanvasManager.ScalePercent));
        }

        public double GetScale(IManager manager)
        {
            return manager.CanvasManager.Scale;
        }

        public double GetScalePercent(IManager manager)
        {
            return manager.CanvasManager.ScalePercent;
        }

        public void SetScalePercent(IManager manager, double percent)
        {
            manager.CanvasManager.ScalePercent = percent;
            // The ruler interval depends on ScalePercent, so it is recomputed right after the new
            // zoom is set.
            SetRulerScale(manager);
        }

        public void SetNeedAdjustPosition(IManager manager, bool need)
        {
            manager.CanvasManager.NeedAdjustPosition = need;
        }

        public void CalcScaleForArtboard(IManager manager, double marginX, double marginY, Unit unit)
        {
            // Only forwards the margins and unit; the ruler interval is left as it was, unlike the
            // fit and zoom methods below.
            manager.CanvasManager.CalcScaleForArtboard(marginX, marginY, unit);
        }

        public void FitMatScaleToScreen(IManager manager)
        {
            // Zero margins in sc fit the whole mat to the view, and the ruler is then rescaled for
            // the resulting zoom.
            manager.CanvasManager.CalcScaleForMat(0, 0, Unit.sc);
            SetRulerScale(manager);
        }

        public void FitCanvasToScreen(IManager manager)
        {
            // Same as FitMatScaleToScreen but fits the artboard instead of the mat.
            manager.CanvasManager.CalcScaleForArtboard(0, 0, Unit.sc);
            SetRulerScale(manager);
        }

        public void ZoomToSelectedShapes(IManager manager)
        {
            // The selection manager decides the new zoom, so the ruler scale is refreshed only
            // after it returns.
            manager.SelectionManager.Zoom();
            SetRulerScale(manager);
        }

        public void ZoomToAllShapes(IManager manager)
        {
            // Zooms so every shape is visible, then refreshes the ruler for that zoom.
            manager.CanvasManager.ZoomToDisplayAllShapes();
            SetRulerScale(manager);
        }

        /// <summary>
        /// 編集キャンバスの初期設定：ルーラーは画面の単位で表示
        /// </summary>
        public void SetCanvasViewDefaultSetting(IManager manager)
        {
            manager.CanvasManager.RulerVisible = true;
            // The ruler unit is copied from the screen unit at the moment this runs.
            SetRulerUnit(manager);
        }

        /// <summary>
        /// マット一覧のキャンバスはルーラーとグリッドを出さない
        /// </summary>
        public void SetMatViewDefaultSetting(IManager manager)
        {
            manager.CanvasManager.RulerVisible = false;
            manager.CanvasManager.GridVisible = false;
        }

        /// <summary>
        /// 画像トレースのキャンバスはルーラー、グリッド、マットを出さない
        /// </summary>
        public void SetImageTraceViewDefaultSetting(IManager manager)
        {
            manager.CanvasManager.RulerVisible = false;
            manager.CanvasManager.GridVisible = false;
            manager.CanvasManager.MatVisible = false;
        }

        public Dictionary<string, string> GetOsFontCompatibilityValues()
        {
            // The font service is resolved from the container on each call rather than held in a
            // field.
            return CDI.Resolve<IFontService>().GetOsFontCompatibilityValues();
        }

        public Dictionary<string, string> GetSvgFontCompatibilityValues()
        {
            return CDI.Resolve<IFontService>().GetSvgFontCompatibilityValues();
        }

        /// <summary>
        /// SVG読み込みでテキストオブジェクトにできるフォント
        /// </summary>
        public SvgImportConfig GetSvgImportConfig()
        {
            // Only the dictionary keys, the SVG font names, are handed to the import config; the
            // mapped values are not used.
            return new SvgImportConfig(GetSvgFontCompatibilityValues().Keys);
        }
    }
}
