/*
 * Finds the free-form object under a point in a layer by scanning items from the top of the
 * stacking order down and descending into groups. Group rotations are chained into a matrix, and
 * the selection group's rotation is added when a group or shape is selected. That matrix is
 * applied to a shape's rotated bounds before the bounds test. Setting LastObject and
 * FindTextObject before calling Find narrows the hit to bound-tested shapes lying above a given
 * object.
 */
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

using MathNet.Numerics.LinearAlgebra;

namespace ScanCanvas.Group
{
    public class FreeFormFinder
    {
        internal bool FindTextObject { get; set; }
        internal IScanCanvasObject LastObject { get; set; }


        protected IManager Manager { get; }

        public FreeFormFinder(IManager manager)
        {
            Manager = manager;
        }
        public IFreeForm Find(ILayer layer, DoublePoint pos)
        {
            Matrix<double> m = Matrix.Create();
            IFreeForm result;

            IEnumerable<IScanCanvasObject> items;
            // When the top is not first in the list, reversing puts the topmost item first, so the
            // first hit found is the one drawn on top.
            if (Manager.TopIsFirst == false)
            {
                items = layer.Items.Items.Reverse();
            }
            else
            {
                items = layer.Items.Items;
            }

            if (Contains(items, m, pos, out result) == false)
                return null;

            if (FindTextObject)
            {
                if (result.HitTestByBounds == false)
                    return null;
            }

            // The search does not resume here: a locked or unselectable topmost hit yields null
            // rather than the shape beneath it.
            if (result.IsSelectable == false || result.Locked == true)
                return null;

            // A hit found ahead of LastObject in scan order must also have a higher figure ZIndex
            // than LastObject.
            if (LastObject != null)
            {
                if (IsFrontObject(LastObject, result) == false)
                    return null;
            }

            return result;
        }

        /// <summary>
        /// Rotation by the group's Angle in degrees about the centre of its bounds.
        /// </summary>
        protected static Matrix<double> GetGroupRotationMatrix(IMultipleObjects group)
        {
            double angle = group.Angle;
            DoublePoint center = group.GetBounds().CenterPoint;
            return Matrix.Rotate(Angle.FromDegrees(angle), center.X, center.Y);
        }

        private bool Contains(IEnumerable<IScanCanvasObject> items, Matrix<double> m, DoublePoint pos, out IFreeForm result)
        {
            result = null;

            foreach (var item in items)
            {
                // Reaching LastObject ends this list's scan with no hit, so only items ahead of it
                // are tried. Inside a group this ends only that group's scan, and the outer loop
                // goes on.
                if (LastObject != null && item == LastObject)
                    return false;

                IFreeForm freeform = item as IFreeForm;
                if (freeform != null)
                {
                    if (Contains(freeform, m, pos))
                    {
                        result = freeform;
                        return true;
                    }
                }

                IGroup group = item as IGroup;
                if (group != null)
                {
                    // Matrices are added in this order: the group's rotation, then the selection
                    // group's if this group is selected, then the parent chain m.
                    MatrixGroup mg = new MatrixGroup();
                    mg.Add(GetGroupRotationMatrix(group));

                    if (Manager.SelectionManager.IsSelected(group))
                    {
                        mg.Add(GetGroupRotationMatrix(Manager.SelectionManager.SelectionGroup));
                    }

                    mg.Add(m);

                    if (Contains(group.Items.Items, mg.Value, pos, out freeform))
                    {
                        result = freeform;
                        return true;
                    }
                }
            }

            return false;
        }

        private bool Contains(IFreeForm freeForm, Matrix<double> m, DoublePoint pos)
        {
            if (freeForm.Visible == false)
                return false;

            if (freeForm.HitTestByBounds)
            {
                return ContainsInBounds(pos, freeForm, m);
            }
            else
            {
                // Figure-based hit tests use the point as given; the chained matrix is applied
                // only on the bounds path.
                return freeForm.Figure.ContainsPoint(pos);
            }

        }

        private static bool IsFrontObject(IScanCanvasObject obj, IFreeForm freeform)
        {
            int zindex = GetZIndex(obj);
            return (freeform.Figure.ZIndex > zindex);
        }
        private static int GetZIndex(IScanCanvasObject obj)
        {
            if (obj is IGroup)
            {
                return obj.AsGroup().ZIndex;
            }
            else if (obj is IFreeForm)
            {
                return obj.AsFreeForm().Figure.ZIndex;
            }

            // Objects that are neither groups nor free-forms get -1, so any shape with a
            // non-negative ZIndex counts as in front of them.
            return -1;
        }

        private bool ContainsInBounds(DoublePoint pos, IFreeForm freeForm, Matrix<double> m)
        {
            RotatedRect rect = freeForm.ObjFrame.RotatedBounds;

            MatrixGroup mg = new MatrixGroup();

            if (Manager.SelectionManager.IsSelected(freeForm))
            {
                mg.Add(GetGroupRotationMatrix(Manager.SelectionManager.SelectionGroup));
            }

            mg.Add(m);

            RotatedRect r = Matrix.TransformBy(rect, mg.Value);

            return r.Contains(pos.X, pos.Y);
        }
    }

}
