/*
 * A WPF tree view that adds multi-selection and drag-and-drop moves to TreeView. Selection state
 * is kept in the ItemsSource, which must implement ITreeCollection. SelectItem receives the
 * clicked container and the mouse button, and turns the click into a single, Ctrl-toggle or
 * Shift-range selection on that collection. An anchor context marks where Shift ranges start; it
 * is set by clicks and can be refreshed through the ViewAction of an IViewActionContainer source.
 * The static drag handlers always use the tree's last top-level container as the drop target, show
 * or clear an InsertionGuide, and call the target context's DropAction.
 */
using TORMENEX.Core.Interface;
using TORMENEX.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TORMENEX.CustomControls
{
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(MultiSelectableTreeViewItem))]
    public class MultiSelectableTreeView : TreeView
    {
        /// <summary>
        /// Context that Shift ranges start from. It is set by plain left clicks, right clicks, Ctrl
        /// clicks on unselected items and ItemsSource changes, and stays null until one of these
        /// happens.
        /// </summary>
        private ITreeViewItemContext anchorItem;

        /// <summary>
        /// Defaults to false, so Ctrl+A does nothing until this is enabled; the changed callback
        /// attaches or detaches the KeyDown handler.
        /// </summary>
        public static readonly DependencyProperty CtrlAIsEnableProperty =
            DependencyProperty.Register("CtrlAIsEnable", typeof(bool), typeof(MultiSelectableTreeView),
            new PropertyMetadata(false, CtrlAIsEnablePropertyChanged));

        /// <summary>
        /// Optional predicate that receives the current selection and the Ctrl-clicked context;
        /// returning false blocks the toggle, and null allows every toggle.
        /// </summary>
        public static readonly DependencyProperty ControlSelectConditionProperty =
            DependencyProperty.Register("ControlSelectCondition", typeof(Func<IList<ITreeViewItemContext>, ITreeViewItemContext, bool>), typeof(MultiSelectableTreeView), 
            new PropertyMetadata(null));

        /// <summary>
        /// Optional predicate that receives the anchor and each candidate in a Shift range;
        /// returning false leaves that candidate out, and null includes all candidates.
        /// </summary>
        public static readonly DependencyProperty ShiftSelectConditionProperty =
            DependencyProperty.Register("ShiftSelectCondition", typeof(Func<ITreeViewItemContext, ITreeViewItemContext, bool>), typeof(MultiSelectableTreeView),
            new PropertyMetadata(null));

        static MultiSelectableTreeView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectableTreeView), new FrameworkPropertyMetadata(typeof(MultiSelectableTreeView)));
        }

        public MultiSelectableTreeView()
        {
            // Any left press reaching the tree focuses it and clears the whole selection through
            // the bound collection.
            MouseLeftButtonDown += TreeView_MouseLeftButtonDown;

            DragOver += UiElement_DragOver;
            DragEnter += UiElement_DragEnter;
            DragLeave += UiElement_DragLeave;
            Drop += UiElement_Drop;
        }

        private void TreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Focus();
            ClearSelection();
        }

        /// <summary>
        /// Static so the same delegate can be removed again with -=; the sender is the tree whose
        /// KeyDown fired.
        /// </summary>
        private static void MultiSelectableTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            var tree = sender as MultiSelectableTreeView;
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                tree.TreeCollection.SelectAllItem();
            }
        }

        public bool CtrlAIsEnable
        {
            get => (bool)GetValue(CtrlAIsEnableProperty);
            set => SetValue(CtrlAIsEnableProperty, value);
        }

        private static void CtrlAIsEnablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws ArgumentException when no MultiSelectableTreeView is found from d.
            var treeView = TreeHelper.FindAncestor<MultiSelectableTreeView>(d);
            if (treeView == null)
            {
                throw new ArgumentException();
            }

            // WPF only raises this callback when the value actually changes, so adds and removes
            // alternate and the handler is not attached twice.
            if ((bool)e.NewValue)
            {
                treeView.KeyDown += MultiSelectableTreeView_KeyDown;
            }
            else
            {
                treeView.KeyDown -= MultiSelectableTreeView_KeyDown;
            }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (ItemsSource is IViewActionContainer container)
            {
                // The collection can call this to reset the anchor to its first selected item, or
                // to null when nothing is selected.
                container.ViewAction = () =>
                {
                    anchorItem = GetSelectedItem()?.FirstOrDefault();
                };
                // Takes the initial anchor from any selection the new source already holds.
                anchorItem = GetSelectedItem()?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Generated containers must be MultiSelectableTreeViewItem, because SelectItem and the
        /// drag handlers work with that type.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride() => new MultiSelectableTreeViewItem();

        public void SelectItem(MultiSelectableTreeViewItem treeViewItem, MouseButton mouseButton)
        {
            if (treeViewItem == null)
            {
                return;
            }

            // A plain right click keeps the current selection when the item is already in it, and
            // otherwise selects only that item; in both cases it moves the anchor.
            if (mouseButton == MouseButton.Right && Keyboard.Modifiers == ModifierKeys.None)
            {
                if (!treeViewItem.DataContext.IsSelected)
                {
                    SelectSingleItem(treeViewItem);
                }

                UpdateAnchor(treeViewItem);
            }

            // Modifier combinations such as Ctrl+Shift match no case and change nothing.
            if (mouseButton == MouseButton.Left)
            {
                switch (Keyboard.Modifiers)
                {
                    case ModifierKeys.None:
                        SelectSingleItem(treeViewItem);
                        UpdateAnchor(treeViewItem);
                        break;
                    case ModifierKeys.Control:
                        // The anchor moves only when the Ctrl click adds an item; deselecting an
                        // item keeps the previous anchor.
                        if (!treeViewItem.DataContext.IsSelected)
                        {
                            UpdateAnchor(treeViewItem);
                        }
                        ControlSelectItem(treeViewItem);
                        break;
                    case ModifierKeys.Shift:
                        ShiftSelectItem(treeViewItem);
                        break;
                }
            }
        }

        private void UpdateAnchor(MultiSelectableTreeViewItem treeViewItem)
        {
            anchorItem = treeViewItem.DataContext;
        }

        private void SelectSingleItem(MultiSelectableTreeViewItem treeViewItem)
        {
            TreeCollection.ClearAndSelectItems(new[] { treeViewItem.DataContext });
        }

        private void ClearSelection()
        {
            TreeCollection.ClearSelection();
        }

        public Func<IList<ITreeViewItemContext>, ITreeViewItemContext, bool> ControlSelectCondition
        {
            get => (Func<IList<ITreeViewItemContext>, ITreeViewItemContext, bool>)GetValue(ControlSelectConditionProperty);
            set => SetValue(ControlSelectConditionProperty, value);
        }

        private void ControlSelectItem(MultiSelectableTreeViewItem treeViewItem)
        {
            // The condition sees the selection as it was before the toggle; the toggle itself goes
            // through the container's IsSelected.
            if (ControlSelectCondition?.Invoke(GetSelectedItem(), treeViewItem.DataContext) ?? true)
            {
                treeViewItem.IsSelected = !treeViewItem.IsSelected;
            }
        }

        public Func<ITreeViewItemContext, ITreeViewItemContext, bool> ShiftSelectCondition
        {
            get => (Func<ITreeViewItemContext, ITreeViewItemContext, bool>)GetValue(ShiftSelectConditionProperty);
            set => SetValue(ShiftSelectConditionProperty, value);
        }

        private void ShiftSelectItem(MultiSelectableTreeViewItem treeViewItem)
        {
            var selectedItems = new List<ITreeViewItemContext>();

            // The selection is cleared before the null checks, so a null DataContext leaves
            // nothing selected.
            ClearSelection();

            var dstItem = treeViewItem.DataContext;
            var orgItem = anchorItem;
            if (dstItem == null)
            {
                return;
            }

            // Without an anchor, a Shift click behaves like a plain click.
            if (orgItem == null)
            {
                SelectSingleItem(treeViewItem);
                UpdateAnchor(treeViewItem);
                return;
            }

            var hit = false;
            var isEq = false;
            var doSelet = false;

            // doSelet flips at the anchor and at the target, so every item between them is
            // collected, both ends included. Example: with items A, B, C, D, anchor B and target
            // D, A is skipped, B flips doSelet on and is added, C is added, and D flips it off but
            // is added because it is a hit, giving B, C, D.
            foreach (var item in GetAllItem())
            {
                hit = item == dstItem || item == orgItem;
                isEq = item == dstItem && item == orgItem;

                if (hit)
                {
                    doSelet = !doSelet;
                }

                if (doSelet || hit || isEq)
                {
                    // Each candidate is checked against the anchor, not against its neighbour, and
                    // the anchor itself can be rejected.
                    if (ShiftSelectCondition?.Invoke(orgItem, item) ?? true)
                    {
                        selectedItems.Add(item);
                    }
                }

                // When the anchor and the target are the same item, that item alone is taken and
                // the walk stops.
                if (isEq)
                {
                    break;
                }
            }

            TreeCollection.ClearAndSelectItems(selectedItems.ToArray());
        }

        /// <summary>
        /// Returns null when ItemsSource is not an ITreeCollection.
        /// </summary>
        public IList<ITreeViewItemContext> GetSelectedItem() => TreeCollection?.GetAllSelectedItemList();

        private IList<ITreeViewItemContext> GetAllItem() => TreeCollection?.GetAllItemList();

        private IList<ITreeViewItemContext> GetAllChildren(ITreeViewItemContext treeItem) => TreeCollection?.GetAllItemList(treeItem);

        /// <summary>
        /// The control keeps no selection state of its own apart from the anchor; everything else
        /// is read from and written to the bound source.
        /// </summary>
        private ITreeCollection TreeCollection => ItemsSource as ITreeCollection;

        private static void UiElement_DragLeave(object sender, DragEventArgs e)
        {
            if (GetDstItem(e) != null)
            {
                InsertionGuide.Clear();
            }
        }

        private static void UiElement_DragEnter(object sender, DragEventArgs e)
        {
            // Only Move drags whose data carries a MultiSelectableTreeViewItem are considered.
            if (e.AllowedEffects.HasFlag(DragDropEffects.Move) && e.Data.GetDataPresent(typeof(MultiSelectableTreeViewItem)))
            {

                var dstItem = GetDstItem(e);

                if (dstItem != null)
                {
                    var context = dstItem.DataContext;
                    ((IInsertableItemContext)context).InsertionPosition = InsertionPosition.Inside;
                    if (((IInsertableItemContext)context).ShouldShowInsertionGuide((IInsertableItemContext)GetOrgItem(e).DataContext))
                    {
                        var treeView = TreeHelper.FindAncestor<MultiSelectableTreeView>(dstItem);
                        InsertionGuide.Show(treeView, dstItem, context);
                    }
                }
            }
        }

        private static MultiSelectableTreeViewItem GetOrgItem(DragEventArgs e)
        {
            return e.Data.GetData(typeof(MultiSelectableTreeViewItem)) as MultiSelectableTreeViewItem;
        }

        /// <summary>
        /// Returns the container of the last top-level item, not the item under the pointer. It
        /// returns null when no tree is found, the tree is empty, or that container has not been
        /// generated.
        /// </summary>
        private static MultiSelectableTreeViewItem GetDstItem(DragEventArgs e)
        {
            var treeView = TreeHelper.FindAncestor<MultiSelectableTreeView>(e.OriginalSource as DependencyObject);
            if (treeView == null || treeView.Items.Count == 0)
            {
                return null;
            }

            var item = treeView.Items.GetItemAt(treeView.Items.Count - 1);
            return treeView.ItemContainerGenerator.ContainerFromItem(item) as MultiSelectableTreeViewItem;
        }

        private static void UiElement_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects.HasFlag(DragDropEffects.Move) && e.Data.GetDataPresent(typeof(MultiSelectableTreeViewItem)))
            {
                var orgItem = GetOrgItem(e);
                var dstContainer = GetDstItem(e);
                // The drop is allowed only when the target's CanDrop accepts the dragged context;
                // Effects sets the drag cursor.
                if (dstContainer != null && ((IInsertableItemContext)dstContainer.DataContext).CanDrop((IInsertableItemContext)orgItem.DataContext))
                {
                    e.Effects = DragDropEffects.Move;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            // Marked handled in every case, so the Effects chosen here are the ones reported to
            // the drag source.
            e.Handled = true;
        }

        private static void UiElement_Drop(object sender, DragEventArgs e)
        {
            // AllowedEffects is not checked here; acceptance rests on the dragged data and CanDrop
            // alone.
            var orgItem = GetOrgItem(e);
            if (orgItem == null)
            {
                return;
            }

            var dstItem = GetDstItem(e)?.DataContext;
            if (dstItem != null && ((IInsertableItemContext)dstItem).CanDrop((IInsertableItemContext)orgItem.DataContext))
            {
                // DropAction receives the dragged context and the target context.
                dstItem.DropAction(orgItem.DataContext, dstItem);
            }
            // The guide is cleared whether or not the drop was accepted.
            InsertionGuide.Clear();
        }
    }
}
