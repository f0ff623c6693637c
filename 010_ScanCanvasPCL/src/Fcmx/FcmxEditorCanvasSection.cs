/*
 * Carries the editor's canvas display settings between the canvas manager and the file's
 * EditorCanvasSection. These are zoom percent, grid, cut area, mat and align-mark visibility, grid
 * size and color, and the position-adjust flag. Saving copies the manager's current values into a
 * new section. Loading returns a read-only snapshot and does not change any manager. Grid size
 * unit is the one value converted, from Unit to the file's integer and back, through FcmxUtil.
 */
using Fcmxcore;

using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Fcmx
{
    public class FcmxEditorCanvasSection
    {
        public double ScalePercent { get; }
        public bool GridVisible { get; }
        public bool CutAreaVisible { get; }
        public bool MatVisible { get; }
        public double GridSize { get; }
        public Unit GridSizeUnit { get; }
        public long GridColor { get; }
        public bool NeedAdjustPosition { get; }
        public bool AlignMarkVisible { get; }

        /// <summary>
        /// Private, so instances come only from FromXml; every property is get-only and fixed here.
        /// </summary>
        private FcmxEditorCanvasSection(
            double scalePercent,
            bool gridVisible,
            bool cutAreaVisible,
            bool matVisible,
            double gridSize,
            Unit gridSizeUnit,
            long gridColor,
            bool needAdjustPosition,
            bool alignMarkVisible)
        {
            ScalePercent = scalePercent;
            GridVisible = gridVisible;
            CutAreaVisible = cutAreaVisible;
            MatVisible = matVisible;
            GridSize = gridSize;
            GridSizeUnit = gridSizeUnit;
            GridColor = gridColor;
            NeedAdjustPosition = needAdjustPosition;
            AlignMarkVisible = alignMarkVisible;
        }

        public static EditorCanvasSection ToXml(ICanvasManager canvasManager)
        {
            var scalePercent = canvasManager.ScalePercent;
            var gridVisible = canvasManager.GridVisible;
            var cutAreaVisible = canvasManager.CutAreaVisible;
            var matVisible = canvasManager.MatVisible;
            var gridSize = canvasManager.GridSize;
            var gridSizeUnit = canvasManager.GridSizeUnit;
            var gridColor = canvasManager.GridColor;
            var needAdjustPosition = canvasManager.NeedAdjustPosition;
            var alignMarkVisible = canvasManager.AlignMarkVisible;

            return new EditorCanvasSection()
            {
                ScalePercent = scalePercent,
                GridVisible = gridVisible,
                CutAreaVisible = cutAreaVisible,
                MatVisible = matVisible,
                GridSize = gridSize,
                GridSizeUnit = FcmxUtil.ToInt(gridSizeUnit),
                GridColor = gridColor,
                NeedAdjustPosition = needAdjustPosition,
                AlignMarkVisible = alignMarkVisible,
            };
        }

        /// <summary>
        /// Values are copied as read, so a file written by ToXml loads back with the same settings.
        /// </summary>
        public static FcmxEditorCanvasSection FromXml(EditorCanvasSection canvas)
        {
            return new FcmxEditorCanvasSection(
                canvas.ScalePercent,
                canvas.GridVisible,
                canvas.CutAreaVisible,
                canvas.MatVisible,
                canvas.GridSize,
                FcmxUtil.ToUnit(canvas.GridSizeUnit),
                canvas.GridColor,
                canvas.NeedAdjustPosition,
                canvas.AlignMarkVisible);
        }
    }
}
