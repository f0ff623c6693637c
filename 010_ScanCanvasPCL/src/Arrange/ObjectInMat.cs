/*
 * Holds the free-form entries of one object on a mat, together with their combined bounding
 * rectangle. Adding or removing an entry recomputes Bounds as the union of each entry's cached
 * BoundsRect, updating the existing Rect in place.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Figure;
using ScanCanvas.Group;
using ScanCanvas.Structures;

namespace ScanCanvas.Arrange
{
    public class ObjectInMat : IObjectInMat
    {
        public IList<FreeFormInfoOnMat> FreeForms { get; private set; }
        public Rect Bounds { get; private set; }

        public ObjectInMat()
        {
            FreeForms = new List<FreeFormInfoOnMat>();
            Bounds = new Rect();
        }

        /// <summary>
        /// Returns false when info is not held, judged by List equality. Removing the last entry
        /// resets Bounds to a new empty Rect.
        /// </summary>
        public bool Remove(FreeFormInfoOnMat info)
        {
            if (!((FreeForms.IndexOf(info) > -1) && FreeForms.Remove(info)))
            {
                return false;
            }
            if (FreeForms.Count == 0)
            {
                Bounds = new Rect();
                return true;
            }

            double left = Double.MaxValue;
            double top = left;
            double right = Double.MinValue;
            double bottom = right;
            foreach (FreeFormInfoOnMat i in FreeForms)
            {
                Rect r = i.BoundsRect;
                left = Math.Min(left, r.Left);
                top = Math.Min(top, r.Top);
                right = Math.Max(right, r.Right);
                bottom = Math.Max(bottom, r.Bottom);
            }

            // Bounds is updated through Set on the same instance rather than replaced.
            Bounds.Set(left, top, right - left, bottom - top);
            return true;
        }
        /// <summary>
        /// Rejects a null form or one already held (same reference). Otherwise the form is wrapped
        /// in a new FreeFormInfoOnMat, which also sets up its hit-test grid.
        /// </summary>
        public bool AddFreeForm(IFreeForm src, int assetNo, String assetName, double assetAngle, Arranger arranger)
        {
            if (src == null)
            {
                return false;
            }
            bool exists = false;
            foreach (FreeFormInfoOnMat i in FreeForms)
            {
                if (i.Form == src)
                {
                    exists = true;
                    break;
                }
            }
            if (exists)
            {
                return false;
            }

            FreeForms.Add(new FreeFormInfoOnMat(src, assetNo, assetName, assetAngle, arranger));

            // Example: entries with bounds (0,0,10x10) and (5,20,10x5) give Bounds (0,0,15x25).
            double left = Double.MaxValue;
            double top = left;
            double right = Double.MinValue;
            double bottom = right;
            foreach (FreeFormInfoOnMat i in FreeForms)
            {
                Rect r = i.BoundsRect;
                if (left > r.Left)
                {
                    left = r.Left;
                }
                if (top > r.Top)
                {
                    top = r.Top;
                }
                if (right < r.Right)
                {
                    right = r.Right;
                }
                if (bottom < r.Bottom)
                {
                    bottom = r.Bottom;
                }
            }

            Bounds.Set(left, top, right - left, bottom - top);
            return true;
        }
    }
}
