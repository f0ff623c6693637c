/*
 * Keeps a list of figures in step with the visual children of a wrapped WPF canvas. Adding a
 * figure puts its native shape on the canvas through the owner's UI context and records the figure
 * in an index-ordered collection; removing it takes both out again. The collection is created in
 * Init, so an instance made with the parameterless constructor needs Init before any other member
 * is used.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Collections;
using System.Windows.Controls;
using System.Windows;
using ScanCanvas.Figure;
using ScanCanvas.SCUIElements;

namespace ScanCanvas.Canvas
{
    public class CanvasContainer : PanelWrapper, ICanvasContainer
    {
        private Collections<IFigure> mItems;

        /// <summary>
        /// This reads the order through Owner.Owner. The collection built in Init is index-ordered
        /// whatever this property returns.
        /// </summary>
        public CollectionOrder Order
        {
            get { return Owner.Owner.Order; }
        }

        public IList<IFigure> Items { get { return mItems.Items; } }

        /// <summary>
        /// Itemsの添字アクセス
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IFigure this[int index]
        {
            get { return Items[index]; }
        }
        public CanvasContainer(System.Windows.Controls.Canvas canvas)
            : base(canvas)
        {
        }
        public CanvasContainer()
        {
        }

        /// <summary>
        /// Runs the base setup first, then starts an empty index-ordered collection. The canvas
        /// constructor reaches this override too, because the base constructor calls Init.
        /// </summary>
        public override void Init(object obj)
        {
            base.Init(obj);
            mItems = new Collections<IFigure>(CollectionOrder.INDEX);
        }

        public bool IsValid(int index)
        {
            // Accepts 0 up to Count - 1. With 3 items, 2 is valid, while 3 and -1 are not.
            return index > -1 && index < Items.Count;
        }

        public int Add(IFigure item)
        {
            //引数でアイテムに置き換える
            var figure = BaseFreeFormElement.AsUIElement(item);

            Action action = () =>
            {
                //UNDOしていたものが消失しないように、未追加の場合のみ追加.
                if (this.Container.Children.IndexOf((figure as SCUIElement).NativeShape) < 0)
                {
                    this.Container.Children.Add((figure as SCUIElement).NativeShape);
                }
            };

            Owner.Owner.UIContext.Invoke(action);

            // The visual is added before the data. The return value is whatever the collection's
            // Add reports.
            return mItems.Add(item);
        }

        public void Remove(int Id)
        {
            // Find's result goes straight to Remove(IFigure), which returns at once on null.
            Remove(Find(Id));
        }

        public void Remove(IFigure item)
        {
            if (item == null) { return; }
            var usesContent = BaseFreeFormElement.AsUIElement(item);
            if (usesContent != null)
            {
                // Dispatcher.Invoke is synchronous, so the shape is gone from the canvas before
                // the item leaves the collection. When the figure yields no element, neither step
                // happens.
                Container.Dispatcher.Invoke(new System.Action(() =>
                {
                    Container.Children.Remove((usesContent as SCUIElement).NativeShape);
                }));
                mItems.Remove(item);
            }
        }

        public IFigure Find(int Id)
        {
            return mItems.Find(Id);
        }

        /// <summary>
        /// Each pass removes item 0 from both the canvas and the collection. The final Clear
        /// empties whatever the loop leaves.
        /// </summary>
        public void Clear()
        {
            //データの消去と描画線を取り消し.
            while (mItems.Items.Count > 0)
                Remove(mItems.Items[0]);

            mItems.Clear();
        }
    }
}
