/*
 * MacTreeKeeper holds one wrapper tree rooted at LayerTree, plus a dictionary from each core layer
 * object to its wrapper, which Find and IndexOf use to locate positions. MacTreeService turns the
 * core tree's add and remove calls into Insert and Remove on the shared instance, computing the
 * parent wrapper and the index. Each Insert or Remove is bracketed by WillStartUpdate and
 * DidFinishUpdate. Property changes from every wrapper are forwarded through the keeper's single
 * OnPropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMENEX.Core.Interface;
using TORMENEX.Core.Model;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using RenveLor.Mac.Views.Cell;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// コアのレイヤーツリーをレイヤー一覧(NSOutlineView)用のオブジェクトに写して保持する
    /// </summary>
    public class MacTreeKeeper
    {
        public static MacTreeKeeper Instance { get; } = new MacTreeKeeper();

        /// <summary>
        /// レイヤー一覧の最上位(その子が一覧の一段目)
        /// </summary>
        public LayerDisplayObject_Mac LayerTree { get; } = new LayerDisplayObject_Mac();

        public event Action WillStartUpdate;
        public event Action DidFinishUpdate;
        public event LayerDisplayObject_Mac.onPropertyChangedDelegate OnPropertyChanged;

        readonly Dictionary<LayerDisplayObject, LayerDisplayObject_Mac> items = new Dictionary<LayerDisplayObject, LayerDisplayObject_Mac>();

        /// <summary>
        /// コアのオブジェクトに対応する一覧のオブジェクト(null は最上位)
        /// </summary>
        public LayerDisplayObject_Mac Find(ITreeViewItemContext obj)
        {
            LayerDisplayObject_Mac item = null;
            // Obj is cast to LayerDisplayObject, so any other ITreeViewItemContext type throws
            // InvalidCastException; an object that was never wrapped gives null.
            return obj == null ? LayerTree : items.TryGetValue((LayerDisplayObject)obj, out item) ? item : null;
        }

        public int IndexOf(LayerDisplayObject obj)
        {
            // Gives -1 when the parent has no wrapper, or when the object's wrapper is not among
            // the parent's children.
            return Find(obj.Parent)?.Children.ToList().IndexOf(Find(obj)) ?? -1;
        }

        LayerDisplayObject_Mac wrap(LayerDisplayObject obj)
        {
            var item = new LayerDisplayObject_Mac(obj);
            // Forwarding lets listeners subscribe once to the keeper instead of to each wrapper.
            item.OnPropertyChanged += changed => OnPropertyChanged?.Invoke(changed);
            // Wrapping the same core object again replaces its dictionary entry.
            items[obj] = item;
            // Recurses so the whole subtree is wrapped and registered. Null Children counts as
            // none, and children of other types are skipped.
            foreach (var child in obj.Children?.OfType<LayerDisplayObject>() ?? Enumerable.Empty<LayerDisplayObject>())
            {
                item.AddLayer(wrap(child));
            }
            return item;
        }

        /// <summary>
        /// parent の index の位置(負なら末尾)に挿入する
        /// </summary>
        public void Insert(IList<LayerDisplayObject> objs, LayerDisplayObject_Mac parent, int index)
        {
            // An unknown parent inserts nothing and raises neither event.
            if (parent == null) return;
            WillStartUpdate?.Invoke();
            // Objects are wrapped in list order and inserted as one block; a negative index
            // becomes the parent's current layer count, which is the end.
            parent.InsertLayers(objs.Select(wrap).ToArray(), index < 0 ? (int)parent.NumberOfLayer : index);
            DidFinishUpdate?.Invoke();
        }

        public void Remove(IList<LayerDisplayObject> objs)
        {
            WillStartUpdate?.Invoke();
            foreach (var obj in objs)
            {
                // The index is taken before the dictionary entry goes. A non-negative index means
                // the parent wrapper was found, so Find below is not null.
                var index = IndexOf(obj);
                if (index >= 0)
                {
                    Find(obj.Parent).RemoveLayer(index);
                }
                // The dictionary entry is removed even when the wrapper was not in the list.
                items.Remove(obj);
            }
            // Both events fire even for an empty list.
            DidFinishUpdate?.Invoke();
        }
    }

    /// <summary>
    /// コアのレイヤーツリーの変更を MacTreeKeeper に写すサービス
    /// </summary>
    public class MacTreeService : IMacTreeService
    {
        MacTreeKeeper keeper => MacTreeKeeper.Instance;

        public void AddChild(LayerDisplayObject addedObject, LayerDisplayObject targetContainer, ItemInsertionPoint itemInsertionPoint)
        {
            AddChildren(new[] { addedObject }, targetContainer, itemInsertionPoint);
        }

        /// <summary>
        /// Top gives index 0; End gives -1, which Insert turns into the end.
        /// </summary>
        public void AddChildren(IList<LayerDisplayObject> addedObjects, LayerDisplayObject targetContainer, ItemInsertionPoint itemInsertionPoint)
        {
            // コアのツリーと同じく、コンテナがなければ最上位の末尾に入れる
            keeper.Insert(addedObjects, keeper.Find(targetContainer), targetContainer != null && itemInsertionPoint == ItemInsertionPoint.Top ? 0 : -1);
        }

        public void AddSibling(LayerDisplayObject addedObject, LayerDisplayObject target, ItemInsertionPosition isInsertAfter)
        {
            AddSiblings(new[] { addedObject }, target, isInsertAfter);
        }

        public void AddSiblings(IList<LayerDisplayObject> addedObjects, LayerDisplayObject target, ItemInsertionPosition isInsertAfter)
        {
            // After adds one to the target's index, so a target at 2 gives 3. A null parent puts
            // the siblings under LayerTree. A target with no wrapper has index -1, so Before
            // appends and After inserts at 0.
            keeper.Insert(addedObjects, keeper.Find(target.Parent), keeper.IndexOf(target) + (isInsertAfter == ItemInsertionPosition.After ? 1 : 0));
        }

        public void Remove(LayerDisplayObject removedObject)
        {
            keeper.Remove(new[] { removedObject });
        }

        public void Remove(IList<LayerDisplayObject> removedObject)
        {
            keeper.Remove(removedObject);
        }
    }
}
