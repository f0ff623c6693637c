/*
 * Reorders canvas objects within their layer or group: bring to front, send to back, single steps,
 * moves to a target slot and direct index setting. TopIsFirst and TopIsLast decide whether the
 * front is index 0 or the end of a list. Each move goes through a layer's or group's Move, which
 * returns a negative value on failure. On success a Remove message and then an Add message with a
 * freshly computed neighbour are sent. FindContainerAndBro, also used by the grouping code,
 * describes a position as container plus neighbour. GetOrderedAllObjects walks layers and nested
 * groups depth first.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
namespace ScanCanvas.UIOperationImplementer
{
    public class ObjectZIndexImplementer : UIOperationImplementerBase
    {
        /// <summary>
        /// A negative result means nothing moved, so no messages go out. The remove message uses
        /// the old container. The container and neighbour are looked up again after the move, so
        /// the add message describes the new slot.
        /// </summary>
        void SendMoveMessage(int success, IScanCanvasObject obj, IBaseSCObjectContainer container)
        {
            if(success < 0)
            {
                return;
            }

            this.Manager.MessageCenter.Send(new SCObjectMessage_Remove(obj, container, null, false));

            IScanCanvasObject newBro;
            bool newIsInsertAfter;
            FindContainerAndBro(obj, ref container, out newBro, out newIsInsertAfter);

            this.Manager.MessageCenter.Send(new SCObjectMessage_Add(obj, container, newBro, newIsInsertAfter));
        }

        /// <summary>
        /// Objects that are not directly on a layer return -1 here.
        /// </summary>
        int InnerMoveOnLayer(IScanCanvasObject obj, int index)
        {
            if (obj?.ParentLayer == null)
            {
                return -1;
            }

            var rv = obj.ParentLayer.Move(index, obj);
            SendMoveMessage(rv , obj, obj.ParentLayer);
            return rv;
        }

        /// <summary>
        /// ZIndexSolver.Sort runs after every move inside a group, including a failed one.
        /// </summary>
        int InnerMoveOnGroup(IScanCanvasObject obj, IGroup group, int index)
        {
            if (group == null)
            {
                return -1;
            }

            var rv = group.Items.Move(index, obj);
            SendMoveMessage(rv, obj, group);

            ZIndexSolver.Sort(Manager);

            return rv;
        }

        /// <summary>
        /// Moves one step toward index 0. A layer object already at index 0 returns -1. For a group
        /// child, the decremented index goes straight to the group's Move.
        /// </summary>
        int MoveUp(IScanCanvasObject obj)
        {
            if(obj?.ParentLayer == null)
            {
                var g = Manager.GroupManager.FindGroup(obj);
                if(g == null)
                {
                    return -1;
                }
                return InnerMoveOnGroup(obj, g, g.Items.IndexOf(obj) - 1);
            }

            // For example, an object at layer index 3 moves to 2.
            var index = obj.ParentLayer.Items.IndexOf(obj);
            if (index > 0)
            {
                return InnerMoveOnLayer(obj, index - 1);
            }
            return -1;
        }

        /// <summary>
        /// Moves one step toward the end. There is no bound check here, so the layer's or group's
        /// Move decides whether the step is possible.
        /// </summary>
        int MoveDown(IScanCanvasObject obj)
        {
            if (obj?.ParentLayer == null)
            {
                var g = Manager.GroupManager.FindGroup(obj);
                if (g == null)
                {
                    return -1;
                }
                return InnerMoveOnGroup(obj, g, g.Items.IndexOf(obj) + 1);
            }

            return InnerMoveOnLayer(obj, obj.ParentLayer.Items.IndexOf(obj) + 1);
        }

        int MoveToStart(IScanCanvasObject obj)
        {
            if (obj?.ParentLayer == null)
            {
                var g = Manager.GroupManager.FindGroup(obj);
                if (g == null)
                {
                    return -1;
                }
                return InnerMoveOnGroup(obj, g, 0);
            }

            return InnerMoveOnLayer(obj, 0);
        }

        /// <summary>
        /// Inside a group the target index is the item count. On a layer it is GetAllFigureCount
        /// rather than the layer's item count.
        /// </summary>
        int MoveToLast(IScanCanvasObject obj)
        {
            if (obj?.ParentLayer == null)
            {
                var g = Manager.GroupManager.FindGroup(obj);
                if (g == null)
                {
                    return -1;
                }
                return InnerMoveOnGroup(obj, g, g.Items.Count);
            }

            return InnerMoveOnLayer(obj, obj.ParentLayer.GetAllFigureCount());
        }

        /// <summary>
        /// Returns -1 for objects not directly on a layer. Otherwise the result of layer.MoveToThis
        /// is passed through.
        /// </summary>
        int InnerMoveTo(ILayer layer, int index, IScanCanvasObject obj)
        {
            if (obj?.ParentLayer == null)
            {
                return -1;
            }

            return layer.MoveToThis(index, obj);
        }

        /// <summary>
        /// Numbers every object in the order Manager.GetAllObjects visits them, then sorts the
        /// selection by that number. The order is descending when IsFront is set and ascending
        /// otherwise. For example, with visits A=0, B=1, C=2 and selection {A, C}, IsFront yields
        /// C, A.
        /// </summary>
        List<IScanCanvasObject> GetSortedItems(bool IsFront)
        {
            var index = 0;
            var indexes = new Dictionary<IScanCanvasObject, int>();
            Manager.GetAllObjects(obj => indexes[obj] = index++);

            var rv = ((IEnumerable<IScanCanvasObject>)Manager.SelectionManager.Items).ToList();
            rv.Sort( (l,r) =>
                {
                    return IsFront ? indexes[r] - indexes[l] : indexes[l] - indexes[r];
                } );

            return rv;
        }

        /// <summary>
        /// Pushes one history entry, then moves each selected object to the front end of its
        /// container. The sort means the earliest-visited object is moved last, so it ends up
        /// frontmost.
        /// </summary>
        public void BringToFront()
        {
            if (Manager.SelectionManager.Items.Count < 1)
            {
                return;
            }

            Manager.HistoryManager.PushDo();

            var items = GetSortedItems(true);

            foreach (IScanCanvasObject obj in items)
            {
                if (Manager.TopIsFirst)
                {
                    MoveToStart(obj);
                }
                else
                {
                    MoveToLast(obj);
                }
            }
        }

        /// <summary>
        /// Mirror of BringToFront: ascending visit order, each object moved to the back end.
        /// </summary>
        public void SendToBack()
        {
            if (Manager.SelectionManager.Items.Count < 1)
            {
                return;
            }

            Manager.HistoryManager.PushDo();

            var items = GetSortedItems(false);

            foreach (IScanCanvasObject obj in items)
            {
                if (Manager.TopIsFirst)
                {
                    MoveToLast(obj);
                }
                else
                {
                    MoveToStart(obj);
                }
            }
        }

        /// <summary>
        /// Returns true when the candidate pz should replace the current z.
        /// </summary>
        delegate bool CheckSubstitution(int z, int pz);

        /// <summary>
        /// A free form returns its own figure's ZIndex. For a group, every nested figure's ZIndex
        /// is offered to func, and the result stays firstZ if none is found. For example, taking
        /// the minimum over figures 4, 2, 9 goes MaxValue → 4 → 2.
        /// </summary>
        int GetZ(IScanCanvasObject obj, int firstZ, CheckSubstitution func)
        {
            var f = obj as IFreeForm;
            if(f != null)
            {
                return obj.GetFigure().ZIndex;
            }

            int z = firstZ;

            GroupManager.CheckNestedObject(obj.AsGroup(), (g, tf) =>
            {
                var figure = tf?.GetFigure();
                if (figure != null)
                {
                    var nz = figure.ZIndex;
                    if (func(z, nz))
                    {
                        z = nz;
                    }
                }
                return true;
            });

            return z;
        }

        int GetMinZ(IScanCanvasObject obj)
        {
            return GetZ(obj, int.MaxValue, (z, pz) => z > pz);
        }

        int GetMaxZ(IScanCanvasObject obj)
        {
            return GetZ(obj, int.MinValue, (z, pz) => z < pz);
        }

        /// <summary>
        /// Ascending by each item's minimum z.
        /// </summary>
        void SortRev(List<IScanCanvasObject> items)
        {
            items.Sort((l, r) =>
            {
                return GetMinZ(l) - GetMinZ(r);  //TopIsFirst 1st<Nth
            });
        }

        /// <summary>
        /// Descending by each item's minimum z.
        /// </summary>
        void SortOrder(List<IScanCanvasObject> items)
        {
            items.Sort((l, r) =>
            {
                return GetMinZ(r) - GetMinZ(l);  //TopIsFirst 1st>Nth
            });
        }

        /// <summary>
        /// Returns the selection ordered for a one-step move in direction dir. The list is empty
        /// when the items form a contiguous block already at the edge they would move toward.
        /// </summary>
        IList<IScanCanvasObject> SortedItems(int dir)
        {
            var rv = ((IEnumerable<IScanCanvasObject>)Manager.SelectionManager.Items).ToList();
            if (dir > 0)
            {
                if (Manager.TopIsFirst)
                {
                    SortRev(rv);
                }
                else
                {
                    SortOrder(rv);
                }
            }
            else
            {
                if (Manager.TopIsFirst)
                {
                    SortOrder(rv);
                }
                else
                {
                    SortRev(rv);
                }
            }

            //  zが連続しているか
            bool isContinuous = true;
            if(rv.Count > 1)
            {
                var pMin = GetMinZ(rv[0]);
                var pMax = GetMaxZ(rv[0]);

                for (int index = 1; index < rv.Count; ++index)
                {
                    var nMin = GetMinZ(rv[index]);
                    var nMax = GetMaxZ(rv[index]);

                    // Neighbours in sorted order count as contiguous when either gap is at most 1.
                    // For example, spans 3–4 and 5–6 give |5−4| = 1, so they are contiguous. Spans
                    // 2–2 and 8–8 are not.
                    if(System.Math.Abs(nMin - pMax) > 1 && System.Math.Abs(nMax -pMin) > 1)
                    {
                        isContinuous = false;
                        break;
                    }

                    pMin = nMin;
                    pMax = nMax;
                }
            }

            if (isContinuous)
            {
                int min;
                int max;
                int allmax;
                GetMinMax(rv, out min, out max, out allmax);

                // min == 1 means the block already holds the lowest z, and max == allmax means it
                // reaches the canvas item count. For example, under TopIsFirst with dir < 0, a
                // block whose max is 10 on a 10-item canvas yields an empty list.
                if (Manager.TopIsFirst)
                {
                    if (dir < 0)
                    {
                        if (max == allmax)
                        {
                            rv.Clear();
                        }
                    }
                    else
                    {
                        if (min == 1)
                        {
                            rv.Clear();
                        }
                    }
                }
                else
                {
                    if (dir < 0)
                    {
                        if(min == 1)
                        {
                            rv.Clear();
                        }
                    }
                    else
                    {
                        if (max == allmax)
                        {
                            rv.Clear();
                        }
                    }
                }
            }

            return rv;
        }

        /// <summary>
        /// A single item leaves min at MaxValue, max at MinValue and allmax at 0. None of the edge
        /// checks can then match, so a lone object's step is left to Move.
        /// </summary>
        void GetMinMax(IList<IScanCanvasObject> items, out int min, out int max, out int allmax)
        {
            min = int.MaxValue;
            max = int.MinValue;
            allmax = 0;

            if (items.Count < 2)
            {
                return;
            }

            foreach (IScanCanvasObject item in items)
            {
                var iMax = GetMaxZ(item);
                var iMin = GetMinZ(item);

                if (iMax > max)
                {
                    max = iMax;
                }
                if (iMin < min)
                {
                    min = iMin;
                }
            }

            allmax = Manager.CanvasManager.Items.Count;
        }

        /// <summary>
        /// The list is sorted for direction -1. Each item steps up under TopIsFirst and down
        /// otherwise.
        /// </summary>
        public void MoveUp()
        {
            if (Manager.SelectionManager.Items.Count < 1)
            {
                return;
            }

            Manager.HistoryManager.PushDo();

            var items = SortedItems(-1);

            foreach (IScanCanvasObject obj in items)
            {
                if(Manager.TopIsFirst)
                {
                    MoveUp(obj);
                }
                else
                {
                    MoveDown(obj);
                }
            }
        }

        /// <summary>
        /// The list is sorted for direction +1. Each item steps down under TopIsFirst and up
        /// otherwise.
        /// </summary>
        public void MoveDown()
        {
            if (Manager.SelectionManager.Items.Count < 1)
            {
                return;
            }

            Manager.HistoryManager.PushDo();

            var items = SortedItems(1);

            foreach (IScanCanvasObject obj in items)
            {
                if (Manager.TopIsFirst)
                {
                    MoveDown(obj);
                }
                else
                {
                    MoveUp(obj);
                }
            }
        }

        /// <summary>
        /// A target item not found in targetContainer ends the call. The index moves one past the
        /// target when inserting before it under TopIsLast, or after it under TopIsFirst. For
        /// example, a target at 2 with TopIsFirst and isInsertAfter gives 3. Objects are reversed
        /// under TopIsFirst before Manager.MoveTo runs.
        /// </summary>
        public void MoveTo(IList<IScanCanvasObject> objects, IBaseSCObjectContainer targetContainer, IScanCanvasObject targetItem, bool isInsertAfter)
        {
            var index = targetContainer.Items.IndexOf(targetItem);
            if(index < 0)
            {
                return;
            }

            if (!isInsertAfter && Manager.TopIsLast)
            {
                ++index;
            }else if(isInsertAfter && Manager.TopIsFirst)
            {
                ++index;
            }

            var which = objects;
            if(Manager.TopIsFirst)
            {
                which = objects.Reverse().ToList();
            }

            Manager.MoveTo(which, targetContainer, index);
        }

        /// <summary>
        /// No history entry is pushed here. Every selected object is sent to the same layer index,
        /// and objects not directly on a layer are skipped.
        /// </summary>
        public void SetZIndex(int index)
        {
            if (Manager.SelectionManager.Items.Count < 1)
            {
                return;
            }

            foreach (IScanCanvasObject obj in Manager.SelectionManager.Items)
            {
                InnerMoveOnLayer(obj, index);
            }
        }

        /// <summary>
        /// Null objects and rhinestone free forms are skipped. Other non-groups go to SCObjCallback
        /// as free forms. Each group goes to ContainerCallback, whose return value becomes the
        /// container argument for its children at depth + 1.
        /// </summary>
        void GetOrderedAllObjectsSub(int depth, object container, IScanCanvasObject obj,  ContainerCallback ContainerCallback, ScanCanvasObjectCallback SCObjCallback)
        {
            if (obj == null)
            {
                return;
            }

            if(obj is RhinestoneFreeForm)
            {
                return;
            }

            var g = obj.AsGroup();
            if (g == null)
            {
                SCObjCallback(depth, container, obj.AsFreeForm());
                return;
            }

            var cont = ContainerCallback(depth, container, new OrderedContainerInfo(g));

            // The loop runs over a copy made by ToList.
            var items = g.Items.Items.ToList();
            foreach (var item in items)
            {
                GetOrderedAllObjectsSub(depth + 1, cont, item, ContainerCallback, SCObjCallback);
            }
        }

        /// <summary>
        /// The layer's item list is copied when the struct is built.
        /// </summary>
        struct OrderedInfo
        {
            public ILayer Layer { get; private set; }
            public List<IScanCanvasObject> Objects { get; private set; }

            public OrderedInfo(ILayer layer)
            {
                Layer = layer;
                Objects = layer.Items.Items.ToList();
            }
        }

        /// <summary>
        /// Every layer's items are copied before any callback runs. Each layer is reported at depth
        /// 0 with a null parent, and its top-level objects also start at depth 0.
        /// </summary>
        public void GetOrderedAllObjects(ContainerCallback ContainerCallback, ScanCanvasObjectCallback SCObjCallback)
        {
            var items = new List<OrderedInfo>();

            foreach (ILayer layer in Manager.LayerManager.Layers.Items)
            {
                items.Add(new OrderedInfo(layer));
            }

            foreach (var layer in items)
            {
                object cont = ContainerCallback(0, null, new OrderedContainerInfo(layer.Layer));
                foreach (var item in layer.Objects)
                {
                    GetOrderedAllObjectsSub(0, cont, item, ContainerCallback, SCObjCallback);
                }
            }
        }

        /// <summary>
        /// Sets bro to the item before obj, or to item 1 when obj is first. isInsertAfter tells on
        /// which side of bro obj sits. For example, with TopIsLast false and obj at index 2, bro is
        /// Items[1] and isInsertAfter is true. If no bro is found, the caller's non-null container
        /// is restored. If Manager finds no container, the result is null whatever was passed in.
        /// </summary>
        public void FindContainerAndBro(IScanCanvasObject obj, ref IBaseSCObjectContainer container, out IScanCanvasObject bro, out bool isInsertAfter)
        {
            bro = null;
            isInsertAfter = false;
            var orig = container;

            container = Manager.FindContainer(obj);
            if (container == null)
            {
                return;
            }
            var isTopIsLast = Manager.TopIsLast;
            var index = container.Items.IndexOf(obj);
            if (index == 0)
            {
                bro = container.Items[1];
                isInsertAfter = isTopIsLast;
            }
            if (index > 0)
            {
                bro = container.Items[index-1];
                isInsertAfter = !isTopIsLast;
            }

            if (bro == null)
            {
                if (orig != null)
                {
                    container = orig;
                }
            }
        }
    }
}
