/*
 * Keeps an ordered set of layers and the currently selected one, and announces each layer change
 * through the owner's message center. Creating, removing and selecting all go through
 * CallNoticeEvent, which sends a numbered LayerMessage_Base and then updates the selection.
 * Removing a layer first takes the figures of its free forms and nested group members off the
 * canvas, and its groups out of the group tree. It then selects a neighbouring layer. SetOwner
 * must be called before Remove, Move or Clear, which use Owner without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ScanCanvas.Tool;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Collections;
using ScanCanvas.Misc;

namespace ScanCanvas.Group
{
    public class LayerManager : ManagerBase, ILayerManager
    {
        public ICollection<ILayer> Layers { get { return Layers2; } }
        public IGroupManager GroupManagerIntf { get; private set; }
        protected ICollection2<ILayer> Layers2 { get; private set; }
        public LayerManager()
        {
            Layers2 = new Collections<ILayer>(ItemOrder);
            mSelected = Create("Layer_0");
        }

        /// <summary>
        /// Static, so ids keep rising across every LayerManager instance, starting at 100000.
        /// </summary>
        private static int mLayerId = 100000;

        public const int LAYER_INDEX_DELTA = 1000;
        private ILayer mSelected;
        public ILayer Selected
        {
            get { return mSelected; }
            set
            {
                // The notice itself stores value as the new selection.
                CallNoticeEvent(104, value, value);
            }
        }
        public ILayer Create(string name)
        {
            Layer item = new Layer(this, name, mLayerId++);
            // Both notices pass the current selection, so creating a layer leaves the selection
            // unchanged; in the constructor Owner is still null, so no messages are sent.
            CallNoticeEvent(100, item, mSelected);
            Layers2.Add(item);
            CallNoticeEvent(101, item, mSelected);
            return item;
        }
        public ILayer Find(int Id)
        {
            return Layers2.Find(Id);
        }

        /// <summary>
        /// Matches top-level items first, then walks each group's nested groups and free forms; the
        /// callback returns false once a match is found to stop the walk. Returns null when no
        /// layer holds the id.
        /// </summary>
        public ILayer FindLayer(int objId)
        {
            ILayer result = null;

            foreach (ILayer layer in Layers2.Items)
            {
                foreach (IScanCanvasObject item in layer.Items.Items)
                {
                    if (item.Id == objId)
                    {
                        result = layer;
                        break;
                    }

                    GroupManager.CheckNestedObject(item.AsGroup(), (g, f) =>
                    {
                        if ((g != null && g.Id == objId) || (f != null && f.Id == objId))
                        {
                            result = layer;
                        }
                        return (result == null);
                    });
                }

                if (result != null)
                    break;
            }


            return result;
        }
        public ILayer Find(IScanCanvasObject obj)
        {
            ILayer result = null;
            foreach (ILayer layer in Layers2.Items)
            {
                if (layer.Exists(obj))
                {
                    result = layer;
                    break;
                }
            }
            return result;
        }
        public void Remove(int Id)
        {
            Layers2.Remove(Find(Id));
        }

        public void Remove(ILayer item)
        {
            if (item == null)
                return;

            // Free forms lose their figure directly; groups lose every nested free form's figure
            // and are then taken out of the group tree.
            foreach (var obj in item.Items.Items)
            {
                IFreeForm freeform = obj.AsFreeForm();
                if (freeform != null)
                {
                    Owner.CanvasManager.Remove(freeform.GetFigure());
                }
                else
                {
                    IGroup group = obj.AsGroup();
                    GroupManager.CheckNestedObject(group, (g, f) =>
                    {
                        if (f != null)
                        {
                            Owner.CanvasManager.Remove(f.GetFigure());
                        }
                        return true;
                    });

                    Owner.GroupManager.RemoveFromGroupTree(group);
                }
            }

            item.Items.Clear();

            // Chooses the layer just below the removed one. For example, removing B from [A,B,C]
            // gives index 0, so A is selected. Removing A gives -1, clamped to 0, which is now B.
            // Removing the only layer leaves Count 0, so the index becomes -1 and the selection is
            // null.
            int nextIndex = Layers2.Items.IndexOf(item) - 1;

            Layers2.Remove(item);

            if (nextIndex < 0)
                nextIndex = 0;

            if (nextIndex >= Layers2.Items.Count)
                nextIndex = Layers2.Items.Count - 1;

            ILayer nextLayer = null;
            if (nextIndex > -1)
                nextLayer = Layers2.Items[nextIndex];

            CallNoticeEvent(102, item, nextLayer);

        }

        private void CallNoticeEvent(int id, ILayer targetLayer, ILayer nextSelect)
        {
            if(Owner != null)
                Owner.MessageCenter.Send(new LayerMessage_Base(id, targetLayer));

            mSelected = nextSelect;
        }
        public void SetOwner(IManager manager)
        {
            Owner = manager;
        }

        public void Move(int index, ILayer item)
        {
            // The item is detached first so the target index refers to the list without it;
            // z-order is then recomputed for the owner.
            int oldIndex = Layers2.Items.IndexOf(item);
            if (oldIndex > -1)
                Layers2.Items.RemoveAt(oldIndex);

            index = Layers2.Move(index, item);
            ZIndexSolver.Sort(Owner);
        }

        public IScanCanvasObject FindScanCanvasObjectByName(string name)
        {
            foreach (var layer in Layers2.Items)
            {
                IScanCanvasObject result = layer.FindScanCanvasObjectByName(name);
                if (result != null)
                    return result;
            }
            return null;
        }

        public void Clear()
        {
            // Runs on the UI context and always removes index 0 until none remain, so each removal
            // sends its own notice.
            Owner.UIContext.Invoke(() =>
            {
                while (Layers2.Items.Count > 0)
                {
                    Layers2.Items[0].Clear();
                    Remove(Layers2.Items[0]);
                }
            });
        }
    }
}
