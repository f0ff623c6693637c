/*
 * Computes how a drawing is split into tiles for a mat or roll. The usable tile size is the mat's
 * size minus twice the stroke thickness and, when a weeding box is added, minus twice the weeding
 * spacing as well. GetTilingCount takes the drawing bounds from visible free forms that are not
 * images or guide lines. It then counts columns and rows by stepping tile origins by tile size
 * minus Overlap until a far edge covers the bounds. GetTilingArea, GetGreyArea and the
 * overlap-area methods place tiles and bands with that same step. CheckSetting limits roll feeder
 * layouts to at most six columns and a single row.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using System;
using System.Linq;

namespace ScanCanvas.Tiling
{
    public class TileSetting
    {
        /// <summary>
        /// Six widths of the largest roll feeder size, which matches the six-column limit in
        /// CheckSetting.
        /// </summary>
        public static double MaxTilingWidth => CanvasSizeInfo.GetRollFeederPInfo(rollFeederSizeMaxValue).SizeSC.W * 6;

        public static double MaxTilingHeight => CanvasSizeInfo.GetRollFeederPInfo(rollFeederSizeMaxValue).SizeSC.H;

        public CanvasMatType TypeForFCM => CanvasSizeInfo.GetMatTypeForFCM(TilingSize, null);

        /// <summary>
        /// Adds the stroke on both sides of the bounds height, converts that cut-area height to
        /// canvas units and adds the weeding margin on both sides if enabled. The result is never
        /// less than the full height of the Inch24P mat.
        /// </summary>
        public double GetRollFeederHeight(Rect bounds)
        {
            var a = CanvasSizeInfo.Inch24P.AllSizeSC.H;
            var b = CanvasSizeInfo.ConvertRollFeederCutAreaToCanvasArea(bounds.Height + StrokeThickness * 2);
            if (AddWeedingBox)
            {
                b += WeedingSpacing * 2;
            }
            return Math.Max(a, b);
        }

        public Structures.DoubleSize GetTilingSize(CanvasMatType matType, double rfSize)
        {
            // The height is rounded up before margins are taken off, so the base height is a whole
            // number.
            var size = CanvasSizeInfo.GetInfo(matType, new DoubleSize(rfSize, rfSize)).SizeSC;
            size.H = Math.Ceiling(size.H);

            // Margins come off both sides. For example, a width of 3000 with stroke 1 and weeding
            // spacing 300 leaves 3000 - 2 - 600 = 2398.
            size.W -= StrokeThickness * 2;
            size.H -= StrokeThickness * 2;

            if (AddWeedingBox)
            {
                size.W -= WeedingSpacing * 2;
                size.H -= WeedingSpacing * 2;
            }
            return size;
        }

        public bool CheckSetting(IManager manager)
        {
            // Only the roll feeder type has a layout limit, so every other mat type passes.
            if (TilingSize != CanvasMatType.RollFeederP)
            {
                return true;
            }

            var value = GetTilingCount(manager);

            // Valid only when the drawing fits in at most six columns and exactly one row.
            return value.Item1 <= 6 && value.Item2 == 1;
        }

        public Tuple<int, int, Rect> GetTilingCount(IManager manager)
        {
            var bounds = GetBoundsForFcm(manager);
            var c = GetRollFeederHeight(bounds);

            int column = 0;
            // Column k reaches k*(W-Overlap)+W. With W=100, Overlap=10 and a width of 250, the
            // right edges are 100, 190 and 280, so the loop stops at column 2 and 3 columns are
            // returned.
            while (GetTilingAreaRight(column) < bounds.Width)
            {
                column++;
            }
            int row = 0;
            while (GetTilingAreaBottom(row, c) < bounds.Height)
            {
                row++;
            }

            // Counts are the last index plus one. The bounds are returned too, so callers need not
            // compute them again.
            return Tuple.Create(column + 1, row + 1, bounds);
        }

        private double GetTilingAreaRight(int column)
        {
            var size = GetTilingSize(TilingSize, 0);

            return column * (size.W - Overlap) + size.W;
        }

        private double GetTilingAreaBottom(int row, double height)
        {
            var size = GetTilingSize(TilingSize, height);

            return row * (size.H - Overlap) + size.H;
        }

        public Rect GetTilingArea(int column, int row, double rfSize)
        {
            var size = GetTilingSize(TilingSize, rfSize);

            var x = column * (size.W - Overlap);
            var y = row * (size.H - Overlap);

            return new Rect(x, y, size.W, size.H);
        }

        /// <summary>
        /// Starts from the tile inflated by -Overlap. Each edge on the outer border of the grid
        /// (first or last row or column) is then moved outward by Overlap + OFFSET.
        /// </summary>
        public Rect GetGreyArea(int column, int row, double rfSize, int totalCol, int totalRow)
        {
            var area = GetTilingArea(column, row, rfSize);

            area = area.Inflate(-Overlap);

            if (row == 0)
            {
                area.Top -= Overlap + OFFSET;
            }

            if (column == 0)
            {
                area.Left -= Overlap + OFFSET;
            }

            if (row == totalRow - 1)
            {
                area.Bottom += Overlap + OFFSET;
            }

            if (column == totalCol - 1)
            {
                area.Right += Overlap + OFFSET;
            }

            return area;
        }

        /// <summary>
        /// A horizontal band, Overlap high, at the top of the given row. It reaches 500 past both
        /// the left edge and the right edge of width.
        /// </summary>
        public Rect GetOverlapAreaX(int row, double width)
        {
            var size = GetTilingSize(TilingSize, 0);

            var y = row * (size.H - Overlap);

            return new Rect(-500, y, width + 1000, Overlap);
        }

        /// <summary>
        /// A vertical band, Overlap wide, at the left of the given column. It reaches 500 past both
        /// the top and the bottom of height.
        /// </summary>
        public Rect GetOverlapAreaY(int column, double height)
        {
            var size = GetTilingSize(TilingSize, height);

            var x = column * (size.W - Overlap);

            return new Rect(x, -500, Overlap, height + 1000);
        }

        /// <summary>
        /// Read again on each access from a pen created with default settings.
        /// </summary>
        private static int StrokeThickness => Pen.CreateByDefaultSetting().StrokeThickness;

        /// <summary>
        /// Union of the figure bounds of visible non-image, non-guide shapes. It starts from
        /// Rect.Empty(), so when no shape matches, that empty rect is returned.
        /// </summary>
        public static Rect GetBoundsForFcm(IManager manager)
        {
            return manager.GetAllObjectsOnLayer<IFreeForm>()
                    .Where(f =>
                        !f.IsImage &&
                        !f.IsGuideLine &&
                        f.Visible
                    )
                    .Select(f => f.Figure.ActualFigures.Bounds)
                    .Aggregate(Rect.Empty(), Rect.Union);
        }

        public string FileName { get; set; } = "";

        public CanvasMatType TilingSize { get; set; } = CanvasMatType.Inch12P;

        public double WeedingSpacing { get; set; } = 300;

        /// <summary>
        /// Width shared by neighbouring tiles; the step between tile origins is the tile size minus
        /// this.
        /// </summary>
        public double Overlap { get; set; }

        public bool AddWeedingBox { get; set; }

        public const double OFFSET = 500d;

        private const double rollFeederSizeMaxValue = 182880d;
    }
}
