/*
 * Holds the per-form and per-asset data used while packing free forms onto a mat. Each
 * FreeFormInfoOnMat caches its form's rotated bounds and a hit-test grid at cell resolution.
 * FreeFormInfoOnMatList gathers the infos that share an asset number into one unit, kept in the
 * static SelfList. CalcArea must run before a group is moved or hit-tested, because it fills the
 * in-group offsets that SetXY and HitTest read. Sort orders the groups by bounding area, largest
 * first.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Structures;

namespace ScanCanvas.Arrange
{
    public class FreeFormInfoOnMat
    {
        Rect mBoundsRect;

        public IFreeForm Form { get; private set; }
        public int AssetNo { get; set; }
        public String Name { get; set; }
        public double AssetAngle { get; private set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double InAssetRelativeX { get; set; }
        public double InAssetRelativeY { get; set; }
        public double CelledInAssetRelativeX { get; set; }
        public double CelledInAssetRelativeY { get; set; }
        public Rect BoundsRect
        {
            get
            {
                // The rect is read once from the form's rotated bounds, so later changes to the
                // form are not picked up. It stays null while Form or its ObjFrame is null.
                if (mBoundsRect == null)
                {
                    mBoundsRect = Form?.ObjFrame?.RotatedBounds.Rect;
                }
                return mBoundsRect;
            }
        }
        /// <summary>
        /// This is the centre of the form: X plus half the cached bounds width. For example, X 40
        /// with width 20 gives 50.
        /// </summary>
        public double AdjustX { get { return X + BoundsRect.Width / 2; } }
        public double AdjustY { get { return Y + BoundsRect.Height / 2; } }
        public void SetXY(double x, double y)
        {
            X = x;
            Y = y;
        }
        bool[,] mHitTestFlags;
        int mHitTestMaxX;
        int mHitTestMaxY;
        /// <summary>
        /// Coordinates are in cells, the same units as CelledInAssetRelativeX/Y. Fractions are
        /// truncated, so (3.7, 0.2) reads flag [3,0]. Points outside 0 to the max index return
        /// false.
        /// </summary>
        public bool HitTest(double x, double y)
        {
            if (x < 0 || y < 0 || x > mHitTestMaxX || y > mHitTestMaxY)
            {
                return false;
            }
            return mHitTestFlags[(int)x, (int)y];
        }

        public FreeFormInfoOnMat(IFreeForm form, int assetNo, String assetName, double assetAngle, Arranger arranger)
        {
            Form = form;
            AssetNo = assetNo;
            Name = assetName;
            AssetAngle = assetAngle;
            X = 0;
            Y = 0;
            // A form without a figure gets no hit-test grid.
            if (Form.GetFigure() == null)
            {
                return;
            }
            // The grid is built through the arranger's UI-thread helper and sized by the
            // arranger's cell size. The max indices come from the grid's two dimensions.
            arranger.ExecuteTask.CallInUIThread(() =>
            {
                mHitTestFlags = Global.NativeOperator.CreateHitTestFlag(Form, arranger.CellSize);
                mHitTestMaxX = mHitTestFlags.GetLength(0) - 1;
                mHitTestMaxY = mHitTestFlags.GetLength(1) - 1;
            });
        }
    }

    public class FreeFormInfoOnMatList
    {
        public static List<FreeFormInfoOnMatList> SelfList { get; private set; } = new List<FreeFormInfoOnMatList>();

        /// <summary>
        /// Returns the group for info's asset number, creating and registering a new one when none
        /// matches. Asset number -1 always gets a group of its own. The arranger is also stored
        /// statically for CellSize in CalcArea, so the last caller's arranger applies to every
        /// group.
        /// </summary>
        public static FreeFormInfoOnMatList Add(FreeFormInfoOnMat info, Arranger arranger)
        {

            FreeFormInfoOnMatList ret = null;
            mArranger = arranger;
            if (info.AssetNo != -1)
            {
                foreach (FreeFormInfoOnMatList i in SelfList)
                {
                    if (i.AssetNo == info.AssetNo)
                    {
                        ret = i;
                        break;
                    }
                }
            }
            if (ret == null)
            {
                ret = new FreeFormInfoOnMatList(info);
            }
            ret.AddInfo(info);
            return ret;
        }

        public static void Clear()
        {
            SelfList.Clear();
        }

        public static void Sort()
        {
            // Puts the largest bounding area first. The difference is truncated to int, so areas
            // less than 1 apart compare as equal.
            SelfList.Sort((l, r) =>
            {
                return (int)(r.CalcArea() - l.CalcArea());
            });
        }

        public List<FreeFormInfoOnMat> Infos { get; private set; }

        public int AssetNo { get; private set; }

        static Arranger mArranger;

        Rect mBoundsRect;
        public Rect BoundsRect
        {
            get
            {
                // This recomputes only when no rect is cached yet. After later AddInfo calls it
                // keeps returning the last computed rect until CalcArea runs again.
                if (mBoundsRect == null)
                {
                    mCalced = false;
                    CalcArea();
                }
                return mBoundsRect;
            }
        }

        /// <summary>
        /// The constructor is private, so groups come only from Add, and each one registers itself
        /// in SelfList when created.
        /// </summary>
        FreeFormInfoOnMatList(FreeFormInfoOnMat info)
        {
            SelfList.Add(this);
            Infos = new List<FreeFormInfoOnMat>();
            AssetNo = info.AssetNo;
        }


        bool mCalced = false;
        double mArea = 0;
        public void AddInfo(FreeFormInfoOnMat info)
        {
            // An info already held (same reference) is ignored. A real addition marks the area as
            // stale.
            if (Infos.IndexOf(info) < 0)
            {
                Infos.Add(info);
                mCalced = false;
            }
        }

        public void AddTo(IMat target)
        {
            foreach (FreeFormInfoOnMat i in Infos)
            {
                target.Add(i);
            }
        }

        public void RemoveFrom(IMat target)
        {
            foreach (FreeFormInfoOnMat i in Infos)
            {
                target.Remove(i);
            }
        }

        /// <summary>
        /// True when any member's grid is set at the point, after the point is shifted into that
        /// member's local cell coordinates.
        /// </summary>
        public bool HitTest(double x, double y)
        {
            bool ret = false;
            foreach (FreeFormInfoOnMat i in Infos)
            {
                ret |= i.HitTest(x - i.CelledInAssetRelativeX, y - i.CelledInAssetRelativeY);
                if (ret)
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Moves the group's top-left corner to (x, y), offsetting each member by the
        /// InAssetRelative position set in CalcArea.
        /// </summary>
        public void SetXY(double x, double y)
        {
            foreach (FreeFormInfoOnMat i in Infos)
            {
                i.SetXY(x + i.InAssetRelativeX, y + i.InAssetRelativeY);
            }
        }


        // グループ毎の面積を計算しておくよ
        double CalcArea()
        {
            if (mCalced)
            {
                return mArea;
            }

            // Takes the union of all member bounds; Infos is non-empty when reached through Add.
            // Example: members at (10,20,30x40) and (50,5,10x10) give left 10, top 5, right 60 and
            // bottom 60, which is a 50x55 rect with area 2750.
            double left = Double.MaxValue;
            double right = Double.MinValue;
            double top = left;
            double bottom = right;

            // 境界矩形の左、右、上、下
            foreach (FreeFormInfoOnMat i in Infos)
            {
                Rect r = i.BoundsRect;
                if (left > r.Left)
                {
                    left = r.Left;
                }
                if (right < r.Right)
                {
                    right = r.Right;
                }
                if (top > r.Top)
                {
                    top = r.Top;
                }
                if (bottom < r.Bottom)
                {
                    bottom = r.Bottom;
                }
            }

            // １つ１つの freeform の 位置をグループ内の相対位置に変換してセットしておく
            foreach (FreeFormInfoOnMat i in Infos)
            {
                Rect r = i.BoundsRect;
                i.InAssetRelativeX = r.Left - left;
                i.InAssetRelativeY = r.Top - top;
                // With a cell size of 10, the offsets (0,15) and (40,0) from the example above
                // become (0,1.5) and (4,0) in cells, the units HitTest works in.
                i.CelledInAssetRelativeX = i.InAssetRelativeX / mArranger.CellSize;
                i.CelledInAssetRelativeY = i.InAssetRelativeY / mArranger.CellSize;
            }

            mBoundsRect = new Rect(left, top, right - left, bottom - top);
            mArea = mBoundsRect.Width * mBoundsRect.Height;
            mCalced = true;
            return mArea;
        }
    }

}
