/*
 * Packs one mat's forms on a grid of CellSize cells laid over the mat bounds, with mCells marking
 * occupied cells. ArrangeExec clears the grid, loads every form into the shared
 * FreeFormInfoOnMatList and sorts it. Each form group is placed at the first cell, rows top to
 * bottom and left to right, where its footprint hits no occupied cell. Groups that fit nowhere go
 * to Faileds and are removed from the target.
 */
using System.Linq;
using ScanCanvas.Misc;
using ScanCanvas.Structures;

namespace ScanCanvas.Arrange
{
    public class BoxArranger : Arranger
    {
        private bool[,] mCells;
        private int mCellXCount;
        private int mCellYCount;

        public BoxArranger(IManager manager, IMat target, int cellSize, TaskHelper task) : base(manager, target, cellSize, task)
        {
            // Partial cells are dropped: a width of 300 with CellSize 7 gives 42 columns.
            mCellXCount = (int)(Target.Bounds.Width / CellSize);
            mCellYCount = (int)(Target.Bounds.Height / CellSize);
            mCells = new bool[mCellXCount, mCellYCount];
        }

        protected override void ArrangeInit()
        {
            // FreeFormInfoOnMatList is used through its type, so it is cleared here to drop
            // entries from earlier runs.
            FreeFormInfoOnMatList.Clear();
        }


        protected override void ArrangeExec()
        {
            CheckBoundsArea(0, 0, null, 0, 0, (x, y) =>
            {
                mCells[x, y] = false;
                return true;
            });
            foreach (var obj in Target.Objects)
            {
                foreach (var form in obj.FreeForms)
                {
                    FreeFormInfoOnMatList.Add(form, this);
                }
            }
            FreeFormInfoOnMatList.Sort();
            foreach (var infoList in FreeFormInfoOnMatList.SelfList)
            {
                if (!ArrangeSub(infoList))
                {
                    Faileds.Add(infoList);
                    infoList.RemoveFrom(Target);
                }
            }
        }
        private delegate bool CheckBoundsCallback(int x, int y);
        /// <summary>
        /// Visits the cells of infoList's footprint from (sx, sy), extended by extraX and extraY,
        /// or the whole grid when infoList is null. A footprint that alone runs past the grid fails
        /// at once; only the extra part is clipped. On 40 columns, a 6-cell footprint at x 35 fails
        /// (41 &gt; 40), while at x 34 with extra 2 the range is clipped to 34..39.
        /// </summary>
        private bool CheckBoundsArea(int sx, int sy, FreeFormInfoOnMatList infoList, int extraX, int extraY, CheckBoundsCallback callback)
        {
            var xend = mCellXCount;
            var yend = mCellYCount;
            if (infoList != null)
            {
                var bounds = infoList.BoundsRect;
                xend = sx + extraX + (int)(bounds.Width / CellSize);
                yend = sy + extraY + (int)(bounds.Height / CellSize);
                if (xend - extraX > mCellXCount || yend - extraY > mCellYCount)
                {
                    return false;
                }
                if (xend > mCellXCount)
                {
                    xend = mCellXCount;
                }
                if (yend > mCellYCount)
                {
                    yend = mCellYCount;
                }
            }
            var result = true;
            for (var y = sy; y < yend; y++)
            {
                for (var x = sx; x < xend; x++)
                {
                    result = callback(x, y);
                    if (!result)
                    {
                        break;
                    }
                }
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// First fit: a cell is compatible if it is free or the group does not hit it at that
        /// offset, so shapes may overlap neighbours' empty cells. On success the group is set to
        /// the cell's coordinates, and hit cells in the footprint widened by two cells are marked.
        /// Progress then counts the group's forms.
        /// </summary>
        private bool ArrangeSub(FreeFormInfoOnMatList infoList)
        {
            var rc = false;
            for (var y = 0; y < mCellYCount; y++)
            {
                for (var x = 0; x < mCellXCount; x++)
                {
                    if (mCells[x, y])
                    {
                        continue;
                    }
                    rc = CheckBoundsArea(x, y, infoList, 0, 0, (p, q) =>
                    {
                        return !mCells[p, q] || !infoList.HitTest(p - x, q - y);
                    });
                    if (rc)
                    {
                        infoList.SetXY(x * CellSize, y * CellSize);
                        CheckBoundsArea(x, y, infoList, 2, 2, (p, q) =>
                        {
                            mCells[p, q] = mCells[p, q] || infoList.HitTest(p - x, q - y);
                            return true;
                        });
                        CallHandler(infoList.Infos.Count);
                        break;
                    }
                }
                if (rc)
                {
                    break;
                }
            }
            return rc;
        }
    }
}
