/*
 * Holds one layer's ordered list of canvas objects and keeps the scene in step as objects are
 * added, moved or removed. It sets each object's ParentLayer, removes figures from the canvas
 * manager, deselects, re-sorts z-order through ZIndexSolver and posts add, remove and change
 * messages through the owner. Removal comes in variants that skip canvas removal, deselection or
 * both. Nested lookups such as figure counts, global indexes and bounds walk groups through
 * GroupManager.CheckNestedObject. Hit tests delegate to FreeFormFinder, and BeginUpdate/EndUpdate
 * suppress z-order sorting during batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ScanCanvas.Messages;
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Misc;
using ScanCanvas.Geometry;
using ScanCanvas.Tool;
using ScanCanvas.Collections;
using ScanCanvas.Structures;
using ScanCanvas.Figure;

namespace ScanCanvas.Group
{
    public class Layer : CollectableBase, ILayer
    {
        private ILayerManager mLayerManager;
        private string mName;
        private bool mVisible;
        /// <summary>
        /// Each item's Visible value, saved when the layer is hidden so that showing the layer can
        /// restore it; empty while the layer is visible.
        /// </summary>
        private Dictionary<IScanCanvasObject, bool> mVisibles;

        public ICollection2<IScanCanvasObject> Items { get; private set; }
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                PostChangeMessage();
            }
        }
        public bool Selected
        {
            get
            {
                return mLayerManager.Selected == this;
            }
            // Setting false leaves the manager's selection unchanged; only true changes it, though
            // a change message is posted either way.
            set
            {
                if (value == true)
                    mLayerManager.Selected = this;

                PostChangeMessage();
            }
        }
        public bool Visible
        {
            get
            {
                return mVisible;
            }
            set
            {
                mVisible = value;
                if(mVisible == true)
                {
                    foreach(IScanCanvasObject item in Items.Items)
                    {
                        bool visible = true;
                        // Items added while the layer was hidden have no saved entry and become
                        // visible.
                        if(!mVisibles.TryGetValue(item, out visible))
                        {
                            visible = true;
                        }
                        item.Visible = visible;
                    }
                    mVisibles.Clear();
                }
                else
                {
                    // States are saved before hiding, so an item hidden on its own stays hidden
                    // when the layer is shown again.
                    mVisibles.Clear();
                    foreach(IScanCanvasObject item in Items.Items)
                    {
                        mVisibles.Add(item, item.Visible);
                        item.Visible = false;
                    }
                }
                PostChangeMessage();
            }
        }

        /// <summary>
        /// For a non-group object, the result is the number of CheckNestedObject callbacks before
        /// the first match, across all nesting levels. If there is no match, it is the total
        /// callback count. For a group, it is the plain top-level index.
        /// </summary>
        public int GetAllIndexOf(IScanCanvasObject obj)
        {
            bool find = false;
            int result = 0;

            if (obj.AsGroup() == null)
            {
                GroupManager.CheckNestedObject(Items.Items, (group, freeform) =>
                {
                    if (obj == group || obj == freeform)
                        find = true;

                    if (!find)
                        result++;

                    return true;
                });
            }
            else
            {
                result = Items.Items.IndexOf(obj);
            }

            return result;
        }
        public int GetAllFigureCount()
        {
            int result = 0;

            GroupManager.CheckNestedObject(Items.Items, (group, freeform) =>
            {
                result += freeform == null ? 0 : 1;
                return true;
            });

            return result;

        }

        public bool Locked { get; set; }
        public bool Updating { get; private set; }

        /// <summary>
        /// Objects are rejected by Id, not by reference: a second object sharing an Id returns -1
        /// and sends no add message.
        /// </summary>
        public int Add(IScanCanvasObject obj)
        {
            if (Items.Find(obj.Id) != null)
                return -1;

            int result = Move(-1, obj);
            SCObjectContainerUtils.SendAddMessage(mLayerManager.Owner, this, obj);

            return result;
        }
        /// <summary>
        /// Unlike Add, this only re-inserts the object at the end of the list, with no ParentLayer
        /// change, z-order sort or message.
        /// </summary>
        public int AddSimple(IScanCanvasObject obj)
        {
            RemoveSimple(obj);
            return Items.Add(obj);
        }
        public void RemoveSimple(IScanCanvasObject obj)
        {
            if (Items.IndexOf(obj) > -1)
                Items.Remove(obj);
        }

        /// <summary>
        /// Returns -1 and changes nothing while obj still belongs to another layer; MoveToThis
        /// detaches it first.
        /// </summary>
        public int Move(int index, IScanCanvasObject obj)
        {
            int result = -1;
            ILayer layer = obj.ParentLayer;

            if (layer == null || layer == this)
            {
                obj.ParentLayer = this;

                // An index of -1 means place on top: the object is appended when TopIsLast is set,
                // otherwise moved to position 0.
                if (index == -1)
                {
                    if (Items.IndexOf(obj) > -1)
                        Items.Remove(obj);

                    if (mLayerManager.Owner.TopIsLast)
                    {
                        result = Items.Add(obj);
                    }
                    else
                    {
                        result = Items.Move(0, obj);
                    }
                }
                else
                {
                    // Utils.InRange bounds the index by 0 and GetAllFigureCount() - 1. That count
                    // includes shapes nested inside groups, not only top-level items.
                    index = Utils.InRange(0, GetAllFigureCount() - 1, index);
                    result = Items.Move(index, obj);
                }

                CallZIndexSolverSort();
            }

            return result;
        }

        /// <summary>
        /// Figures leave the canvas manager only when isNeedRemoveFromCanvas is set. List removal,
        /// clearing ParentLayer, z-order sorting and the remove message happen every time.
        /// </summary>
        private void InnerRemove(IScanCanvasObject obj, bool isNeedRemoveFromCanvas, bool isNeedDeselect)
        {
            if (isNeedRemoveFromCanvas)
            {
                IGroup group = obj.AsGroup();
                if (group != null)
                {
                    // Group callbacks pass f as null, so the canvas manager's Remove is then
                    // called with null.
                    GroupManager.CheckNestedObject(group, (g, f) =>
                    {
                        mLayerManager.Owner.CanvasManager.Remove(f != null ? f.GetFigure() : null);
                        return true;
                    });
                }
                else
                {
                    mLayerManager.Owner.CanvasManager.Remove(obj.GetFigure());
                }

                obj.BeforeRemoveByContainer();
            }
            Items.Remove(obj);
            obj.ParentLayer = null;

            if (isNeedDeselect)
            {
                mLayerManager.Owner.SelectionManager.Deselect(new IScanCanvasObject[] { obj });
            }
            CallZIndexSolverSort();

            SCObjectContainerUtils.SendRemoveMessage(mLayerManager.Owner, this, obj);
        }

        public void Remove(IScanCanvasObject obj)
        {
            InnerRemove(obj, true, true);
        }
        public void RemoveForAdd(IScanCanvasObject obj)
        {
            Remove(obj);
        }
        public void RemoveAt(int index)
        {
            if (!Items.IsValid(index))
                return;

            Remove(Items[index]);
        }
        /// <summary>
        /// Keeps the object's figures on the canvas but still deselects it.
        /// </summary>
        public void RemoveForGroup(IScanCanvasObject obj)
        {
            InnerRemove(obj, false, true);
        }
        /// <summary>
        /// Keeps both figures and selection; only the list entry, ParentLayer and z-order change,
        /// and the remove message is still sent.
        /// </summary>
        public void RemoveForMoveTo(IScanCanvasObject obj)
        {
            InnerRemove(obj, false, false);
        }
        /// <summary>
        /// The loop ends only if SelectionManager.RemoveObject takes Items[0] out of this layer;
        /// each pass handles the current first item.
        /// </summary>
        public void Clear()
        {
            while (Items.Count > 0)
            {
                mLayerManager.Owner.SelectionManager.RemoveObject(Items[0]);
            }
        }

        public bool Exists(IScanCanvasObject obj)
        {
            return Items.Items.Contains(obj);
        }

        public int MoveToThis(int index, IScanCanvasObject obj)
        {
            // Detaching from the old layer, even when it is this one, clears ParentLayer so that
            // Move accepts the object. That Remove also drops its figures from the canvas and
            // deselects it.
            ILayer layer = obj.ParentLayer;
            if (layer != null)
                layer.Remove(obj);

            return Move(index, obj);
        }

        public Layer(ILayerManager layerManager, string name, int id)
        {
            Items = new Collections<IScanCanvasObject>(layerManager.ItemOrder);
            mVisibles = new Dictionary<IScanCanvasObject, bool>();

            mLayerManager = layerManager;
            mName = name;
            mId = id;
            mVisible = true;
        }

        private void PostChangeMessage()
        {
            mLayerManager.Owner.MessageCenter.Post(new LayerMessage_ChangeProperty(this));
        }

        /// <summary>
        /// A plain flag, not a counter: with nested Begin/End pairs, suppression ends at the first
        /// EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            Updating = true;
        }

        public void EndUpdate()
        {
            Updating = false;
            // One sort after the batch stands in for those skipped while Updating was set.
            CallZIndexSolverSort();
        }

        public void CallZIndexSolverSort()
        {
            if (!Updating)
                ZIndexSolver.Sort(mLayerManager.Owner);
        }

        public void SortByZ()
        {
        }

        /// <summary>
        /// Each top-level item searches itself and its contents; the first non-null result in list
        /// order wins.
        /// </summary>
        public IScanCanvasObject FindScanCanvasObjectByName(string name)
        {
            foreach (var item in Items.Items)
            {
                IScanCanvasObject result = item.FindScanCanvasObjectByName(name);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Finds a bound-tested shape under p that lies ahead of obj in scan order and has a higher
        /// ZIndex; a null obj drops that limit.
        /// </summary>
        public IFreeForm FindTextObject(DoublePoint p, IScanCanvasObject obj)
        {
            FreeFormFinder finder = new FreeFormFinder(mLayerManager.Owner);
            finder.LastObject = obj;
            finder.FindTextObject = true;

            IFreeForm result = finder.Find(this, p);

            return result;
        }

        public Rect GetBoundsOfAllShapes()
        {
            Rect result = Rect.Empty();

            // Starts from Rect.Empty() and unions the actual path geometry bounds of every nested
            // free-form; group callbacks add nothing.
            GroupManager.CheckNestedObject(Items.Items, (g, f) =>
            {
                if(result != null && f != null)
                    result = Rect.Union(result, (f as BaseFreeForm).GetActualPathGeometry().GetBounds());
                return true;
            });

            return result;

        }


        public IFreeForm FindFreeFormByPosition(DoublePoint pos)
        {
            FreeFormFinder finder = new FreeFormFinder(mLayerManager.Owner);
            IFreeForm result = finder.Find(this, pos);
            return result;
        }
    }
}
