/*
 * Gives a tree view item its own selection and rename state for a multi-selecting tree, and adds
 * drag-and-drop reordering. A mouse press records whether the item was selected and editing, and
 * selects through the ancestor MultiSelectableTreeView. The matching release reads those recorded
 * flags to either start a rename or finish the selection, so it depends on the press having run
 * first. AllowDrag and AllowDrop attach static handlers: a drag carries the item itself, and over
 * a target the pointer's height picks an insertion position that is stored in the target's
 * ITreeViewItemContext and drawn by InsertionGuide. A static lock and a static drag start point
 * are shared by every instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TORMENEX.Core.Interface;
using TORMENEX.Utils;
using static System.Windows.Input.Keyboard;

namespace TORMENEX.CustomControls
{
    public class MultiSelectableTreeViewItem: TreeViewItem
    {
        // ヘッダーの幅
        public static readonly DependencyProperty HeaderWidthProperty = DependencyProperty.Register(
            "HeaderWidth", typeof(double), typeof(MultiSelectableTreeViewItem), new PropertyMetadata(0.0));

        /// <summary>
        /// Indentation width, written by the DataContextChanged handler from the hierarchy depth;
        /// it is 0 until a context arrives.
        /// </summary>
        public double HeaderWidth
        {
            set { SetValue(HeaderWidthProperty, value); }
            get { return (double)GetValue(HeaderWidthProperty); }
        }

        public MultiSelectableTreeViewItem()
        {
            PreviewMouseLeftButtonDown += MultiSelectableTreeViewItem_PreviewMouseLeftButtonDown;
            PreviewMouseRightButtonDown += MultiSelectableTreeViewItem_PreviewMouseRightButtonDown;
            MouseLeftButtonUp += MultiSelectableTreeViewItem_MouseLeftButtonUp;
            PreviewKeyDown += MultiSelectableTreeViewItem_PreviewKeyDown;
            DataContextChanged += MultiSelectableTreeViewItem_DataContextChanged;
        }

        private void MultiSelectableTreeViewItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }
            // Depth 1 gets no indent and each further level adds 16, so Hierarchy 3 gives (3 - 1)
            // * 16 = 32. A context that is not an ITreeViewItemContext reads as null and leaves
            // the width as it was.
            HeaderWidth = (DataContext.Hierarchy - 1) * 16;
        }

        // 同じTreeViewItem上でのシーケンス処理のための変数
        private bool hasBeenSelectedBeforeMouseDown;
        /// <summary>
        /// Static, so the press and release handling of all items runs under this one lock.
        /// </summary>
        private static object syncObject = new Object();


        /// <summary>
        /// The release either starts a rename or finishes the selection, using the flags that
        /// ItemMouseDown recorded on the press.
        /// </summary>
        private void MultiSelectableTreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This is the innermost item under the pointer, which can differ from this instance
            // because the bubbling event also reaches ancestor items.
            MultiSelectableTreeViewItem item = (e.OriginalSource as DependencyObject).FindAncestor<MultiSelectableTreeViewItem>();
            if (item == null)
            {
                return;
            }

            MultiSelectableTreeView multiSelectableTreeView = item.FindAncestor<MultiSelectableTreeView>();
            if (multiSelectableTreeView == null)
            {
                return;
            }

            // 選択されたアイテムが1つだけかつ選択されているときは当たり判定を見る
            bool boo1 = multiSelectableTreeView.GetSelectedItem().Count() == 1;
            // With exactly one selected item and no modifier keys, the release only checks whether
            // to start editing; every other case goes to ItemMouseUp.
            if (boo1 && Modifiers == ModifierKeys.None)
            {
                SetIsEditingIfNeeded(e.ChangedButton);
                return;
            }

            // OrgItemのIsSelected状態で場合分けを行う
            ItemMouseUp(sender, e);
        }

        // F2ボタンのアクティブ状態
        public static readonly DependencyProperty IsActiveF2ButtonProperty = DependencyProperty.Register(
            "IsActiveF2Button", typeof(bool), typeof(MultiSelectableTreeViewItem), new PropertyMetadata(true));

        // リッチ名前編集ボックスの表示状態
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
            "IsEditing", typeof(bool), typeof(MultiSelectableTreeViewItem), new PropertyMetadata(false));

        // 選択状態
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(MultiSelectableTreeViewItem), new PropertyMetadata(false));

        ~MultiSelectableTreeViewItem()
        {
            PreviewMouseLeftButtonDown -= MultiSelectableTreeViewItem_PreviewMouseLeftButtonDown;
            PreviewMouseRightButtonDown -= MultiSelectableTreeViewItem_PreviewMouseRightButtonDown;
            MouseLeftButtonUp -= MultiSelectableTreeViewItem_MouseLeftButtonUp;
            PreviewKeyDown -= MultiSelectableTreeViewItem_PreviewKeyDown;
        }

        /// <summary>
        /// Hides FrameworkElement.DataContext with a typed read-only view that yields null when the
        /// bound object is not an ITreeViewItemContext.
        /// </summary>
        public new ITreeViewItemContext DataContext
        {
            get { return base.DataContext as ITreeViewItemContext; }
        }

        /// <summary>
        /// Right presses take the same path as left presses, so a right click also selects an item
        /// that was not selected.
        /// </summary>
        private void MultiSelectableTreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ItemMouseDown(sender, e);
        }

        private void MultiSelectableTreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ItemMouseDown(sender, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // WindowイベントのKeyDownイベントを動作するために
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                return;
            }
            base.OnKeyDown(e);
            return;
        }

        private void MultiSelectableTreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // IsActiveF2Button defaults to true. The key event is not marked handled, so F2 still
            // reaches later handlers.
            if (IsActiveF2Button && e.Key == Key.F2)
            {
                IsEditing = true;
            }
            return;
        }

        public bool IsActiveF2Button
        {
            set { SetValue(IsActiveF2ButtonProperty, value); }
            get { return (bool)GetValue(IsActiveF2ButtonProperty); }
        }

        static MultiSelectableTreeViewItem()
        {
            // Makes the default style be looked up by this type instead of TreeViewItem's, so the
            // control template, which must contain the named parts "ItemGrid" and "Bd", comes from
            // that style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MultiSelectableTreeViewItem), new FrameworkPropertyMetadata(typeof(MultiSelectableTreeViewItem)));
        }

        private bool isEdited;
        /// <summary>
        /// Child containers are created as this type, so every nesting level gets the same
        /// selection, editing and drag behaviour.
        /// </summary>
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectableTreeViewItem();
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        /// <summary>
        /// This is a separately registered property that hides TreeViewItem.IsSelected. Selection
        /// here is this flag as set through the tree, not the built-in single selection.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        private void ItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Both the press and the release run under the shared static lock.
            lock (syncObject)
            {
                // 履歴を残しておく
                isEdited = IsEditing;
                // These two flags are recorded before any early return, so the release and
                // SetIsEditingIfNeeded see the state from before this press, not after SelectItem
                // changes it.
                hasBeenSelectedBeforeMouseDown = IsSelected;

                MultiSelectableTreeViewItem senderItem = sender as MultiSelectableTreeViewItem;

                MultiSelectableTreeViewItem clickedItem = (e.OriginalSource as DependencyObject).FindAncestor<MultiSelectableTreeViewItem>();
                // Presses on a button inside the item, such as an expander, leave selection alone.
                if ((e.OriginalSource as DependencyObject).FindAncestor<ButtonBase>() != null)
                {
                    return;
                }

                // The preview event tunnels through every ancestor item, and each of them records
                // its own flags above. Only the item that directly contains the click goes on to
                // change the selection.
                if (senderItem == null || clickedItem == null || senderItem != clickedItem)
                {
                    return;
                }

                MultiSelectableTreeView tree = clickedItem.FindAncestor<MultiSelectableTreeView>();
                if (tree == null)
                {
                    return;
                }

                // Ctrl and plain presses select an item only if it is not yet selected. Pressing
                // an already selected item leaves the selection as it is until the release.
                switch (Modifiers)
                {
                    case ModifierKeys.Control:
                        if (clickedItem.IsSelected == false)
                        {
                            tree.SelectItem(clickedItem, e.ChangedButton);
                        }
                        break;
                    // Shift passes every press to the tree, selected or not.
                    case ModifierKeys.Shift:
                        tree.SelectItem(clickedItem, e.ChangedButton);
                        break;
                    default:
                        if (clickedItem.IsSelected == false)
                        {
                            tree.SelectItem(clickedItem, e.ChangedButton);
                        }
                        break;
                }
            }
        }
        private void ItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            lock (syncObject)
            {
                MultiSelectableTreeViewItem senderItem = sender as MultiSelectableTreeViewItem;
                MultiSelectableTreeViewItem clickedItem = (e.OriginalSource as DependencyObject).FindAncestor<MultiSelectableTreeViewItem>();

                if ((e.OriginalSource as DependencyObject).FindAncestor<ButtonBase>() != null)
                {
                    return;
                }

                // If the item was selected at the press but has been deselected since, the release
                // does nothing.
                if (hasBeenSelectedBeforeMouseDown && IsSelected == false)
                {
                    return;
                }

                if (senderItem == null || clickedItem == null || senderItem != clickedItem)
                {
                    return;
                }

                MultiSelectableTreeView tree = clickedItem.FindAncestor<MultiSelectableTreeView>();
                switch (Modifiers)
                {
                    // With Ctrl, only an item that was already selected at the press reaches
                    // SelectItem again on release. An item selected by this press is not passed
                    // twice.
                    case ModifierKeys.Control:
                        if (hasBeenSelectedBeforeMouseDown)
                        {
                            tree.SelectItem(clickedItem, e.ChangedButton);
                        }
                        break;
                    // For Shift, the press has already made the whole selection change.
                    case ModifierKeys.Shift:
                        // DoNothing
                        break;
                    case ModifierKeys.None:
                    case ModifierKeys.Alt:
                    // A plain release on an item that was already selected passes it to
                    // SelectItem. This is how clicking inside a multi-selection settles on that
                    // item.
                    default:
                        if (hasBeenSelectedBeforeMouseDown)
                        {
                            tree.SelectItem(clickedItem, e.ChangedButton);
                        }
                        break;
                }
            }
        }

        private bool SetIsEditingIfNeeded(MouseButton mouseButton)
        {
            // Editing starts only on a second plain left click: the item was selected before the
            // press and still is, was not already editing, and no modifier keys are held.
            if (hasBeenSelectedBeforeMouseDown && IsSelected && isEdited == false && mouseButton == MouseButton.Left && Modifiers == ModifierKeys.None)
            {
                IsEditing = true;
                return true;
            }
            return false;
        }

        /*
         * Drag and Drop
         */ 
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.Register(
            "AllowDrag", typeof(bool), typeof(MultiSelectableTreeViewItem), new PropertyMetadata(false)
            {
                PropertyChangedCallback = AllowDragPropertyChanged
            });

        public bool AllowDrag
        {
            set { SetValue(AllowDragProperty, value); }
            get { return (bool) GetValue(AllowDragProperty); }
        }

        /// <summary>
        /// Shared by all items. It holds the pointer position of the last left press that could
        /// begin a drag, and stays null until the first such press.
        /// </summary>
        private static Point? startPoint = null;

        /// <summary>
        /// Turning AllowDrag on attaches the three static drag handlers to this element, and
        /// turning it off detaches them.
        /// </summary>
        private static void AllowDragPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as FrameworkElement;
            if (sender == null)
            {
                throw new ArgumentException();
            }
            if ((bool)e.NewValue)
            {
                sender.PreviewMouseLeftButtonDown += FrameworkElement_PreviewMouseLeftButtonDown;
                sender.PreviewMouseMove += FrameworkElement_PreviewMouseMove;
                sender.PreviewMouseUp += FrameworkElement_PreviewMouseUp;
            }
            else
            {
                sender.PreviewMouseLeftButtonDown -= FrameworkElement_PreviewMouseLeftButtonDown;
                sender.PreviewMouseMove -= FrameworkElement_PreviewMouseMove;
                sender.PreviewMouseUp -= FrameworkElement_PreviewMouseUp;
            }
        }

        private static void FrameworkElement_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // 解放
            (sender as FrameworkElement).ReleaseMouseCapture();
        }

        private static void FrameworkElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // テキストボックスが出ているときはドラッグを始めない、EditingTextBoxのExecutedイベントがなくなってしまう
            if ((e.OriginalSource as DependencyObject).FindAncestor<TextBox>() != null || (e.OriginalSource as DependencyObject).FindAncestor<ButtonBase>() != null)
            {
                return;
            }
            // Passing null gives the position relative to the root element. The move handler uses
            // the same reference, so the two points are comparable.
            startPoint = e.GetPosition(null);

            // 全操作要素を監視
            (sender as FrameworkElement).CaptureMouse();
        }

        private static void FrameworkElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag can only begin from a press recorded above, and only when the move is
            // reported on the item itself.
            if (!(e.OriginalSource is MultiSelectableTreeViewItem) || !(sender is MultiSelectableTreeViewItem) || startPoint == null)
            {
                return;
            }
            MultiSelectableTreeViewItem item = e.OriginalSource as MultiSelectableTreeViewItem;

            // Get the current mouse position
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint.Value - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A drag starts once the pointer moves past the system minimum drag distance on
                // either axis while the left button is held. Smaller jitter counts as an ordinary
                // click.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // The item itself is the drag data, which GetOrgItem later reads back by its
                    // type. DoDragDrop does not return until the drop finishes or is cancelled.
                    DragDrop.DoDragDrop(item, item, DragDropEffects.Move);
                }
            }
        }

        public static readonly DependencyProperty AllowDropProperty = DependencyProperty.Register(
            "AllowDrop", typeof(bool), typeof(MultiSelectableTreeViewItem), new PropertyMetadata(false)
            {
                PropertyChangedCallback = AllowDropPropertyChanged
            });

        /// <summary>
        /// Hides UIElement.AllowDrop. Setting it to true also turns on the base property and
        /// attaches the drag target handlers.
        /// </summary>
        public bool AllowDrop
        {
            set { SetValue(AllowDropProperty, value); }
            get { return (bool) GetValue(AllowDropProperty); }
        }

        private static void AllowDropPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as UIElement;
            if (sender == null)
            {
                throw new ArgumentException();
            }
            if ((bool)e.NewValue)
            {
                // The variable is typed as UIElement, so this writes the base AllowDrop property
                // and not this class's property, which avoids triggering this callback again.
                sender.AllowDrop = true;
                sender.DragOver += UiElement_DragOver;
                sender.DragEnter += UiElement_DragEnter;
                sender.DragLeave += UiElement_DragLeave;
                sender.Drop += UiElement_Drop;
            }
            else
            {
                sender.AllowDrop = false;
                sender.DragOver -= UiElement_DragOver;
                sender.DragEnter -= UiElement_DragEnter;
                sender.DragLeave -= UiElement_DragLeave;
                sender.Drop -= UiElement_Drop;
            }
        }

        private static void UiElement_DragLeave(object sender, DragEventArgs e)
        {
            MultiSelectableTreeViewItem dstItem = GetDstItem(e);
            if (dstItem != null)
            {
                dstItem.DataContext.InsertionPosition = InsertionPosition.NoCondition;
                InsertionGuide.Clear();
                // Restores hit testing on the template part that DragEnter switched off.
                TemplateFind(dstItem, "ItemGrid").IsHitTestVisible = true;
            }

            e.Handled = true;
        }

        private static void UiElement_DragEnter(object sender, DragEventArgs e)
        {
            var dstItem = GetDstItem(e);
            dstItem.BringIntoView();
            // Switches off hit testing on the item's "ItemGrid" part while a drag is over the
            // item. DragLeave and Drop switch it back on.
            TemplateFind(dstItem, "ItemGrid").IsHitTestVisible = false;

            e.Handled = true;
        }

        private static MultiSelectableTreeViewItem GetOrgItem(DragEventArgs e)
        {
            return e.Data.GetData(typeof(MultiSelectableTreeViewItem)) as MultiSelectableTreeViewItem;
        }

        private static MultiSelectableTreeViewItem GetDstItem(DragEventArgs e)
        {
            return (e.OriginalSource as DependencyObject).FindAncestor<MultiSelectableTreeViewItem>();
        }

        private static FrameworkElement TemplateFind(MultiSelectableTreeViewItem item, string name)
        {
            return item.Template.FindName(name, item) as FrameworkElement;
        }

        private static void UiElement_DragOver(object sender, DragEventArgs e)
        {
            // Only a move that carries one of these items is accepted. Any other drag shows the
            // no-drop effect.
            if (e.AllowedEffects.HasFlag(DragDropEffects.Move)
                 && e.Data.GetDataPresent(typeof(MultiSelectableTreeViewItem)))
            {
                var orgItem = GetOrgItem(e);
                var dstItem = GetDstItem(e);
                // Stores an insertion position in the target's context first.
                // ShouldShowInsertionGuide then judges the move with that position in place.
                dstItem.PreviewInsertionGuide(e.GetPosition(dstItem));
                if (dstItem.DataContext.ShouldShowInsertionGuide(orgItem.DataContext))
                {
                    e.Effects = DragDropEffects.Move;
                    dstItem.UpdateInsertionGuide();
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    InsertionGuide.Clear();
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Maps the pointer height within the item to an InsertionPosition, which is stored in the
        /// item's context.
        /// </summary>
        private void PreviewInsertionGuide(Point position)
        {
            if (DataContext.Children.Count == 0)
            {
                // A leaf has two zones. With ActualHeight 20, Y = 8 gives 0.4, which is Above, and
                // Y = 12 gives 0.6, which is UnderWithoutChildren.
                if (position.Y / ActualHeight <= 0.5)
                {
                    DataContext.InsertionPosition = InsertionPosition.Above;
                }
                else
                {
                    DataContext.InsertionPosition = InsertionPosition.UnderWithoutChildren;
                }
            }
            else
            {
                // The "Bd" border is measured instead of the whole item, whose height includes any
                // expanded children.
                var border = TemplateFind(this, "Bd");
                // A parent has three zones. With a border height of 24, Y = 6 is Above, Y = 12 is
                // Into, and Y = 20 is under the item. Exactly one third counts as Above, and
                // exactly two thirds falls into the lowest zone.
                if (position.Y / border.ActualHeight <= 1.0 / 3.0)
                {
                    DataContext.InsertionPosition = InsertionPosition.Above;
                }
                else if (position.Y / border.ActualHeight < 2.0 / 3.0)
                {
                    DataContext.InsertionPosition = InsertionPosition.Into;
                }
                else
                {
                    if (DataContext.IsExpanded)
                    {
                        DataContext.InsertionPosition = InsertionPosition.UnderWithChildren;
                    }
                    else
                    {
                        DataContext.InsertionPosition = InsertionPosition.UnderWithoutChildren;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which template part InsertionGuide draws against, based on the stored position.
        /// </summary>
        private void UpdateInsertionGuide()
        {
            var treeView = this.FindAncestor<MultiSelectableTreeView>();
            if (DataContext.Children.Count == 0
                 || DataContext.InsertionPosition == InsertionPosition.Above
                 || DataContext.InsertionPosition == InsertionPosition.UnderWithoutChildren)
            {
                InsertionGuide.Show(treeView, TemplateFind(this, "ItemGrid"), DataContext);
            }
            else if (DataContext.InsertionPosition == InsertionPosition.Into)
            {
                InsertionGuide.Show(treeView, TemplateFind(this, "Bd"), DataContext);
            }
            else
            {
                // UnderWithChildren is only set when there are children, so First() has an
                // element. The guide is drawn against the first child's container, which is where
                // the inserted item will appear.
                var firstChildItem = ItemContainerGenerator.ContainerFromItem(DataContext.Children.First()) as MultiSelectableTreeViewItem;
                InsertionGuide.Show(treeView, TemplateFind(firstChildItem, "ItemGrid"), DataContext);
            }
        }

        private static void UiElement_Drop(object sender, DragEventArgs e)
        {
            var orgItem = GetOrgItem(e);
            if (orgItem == null)
            {
                return;
            }
            var dstItem = GetDstItem(e).DataContext;
            // The context decides whether the drop is valid. The insertion position and the guide
            // are reset whether or not DropAction runs.
            if (dstItem.CanDrop(orgItem.DataContext))
            {
                dstItem.DropAction(orgItem.DataContext, dstItem);
            }
            dstItem.InsertionPosition = InsertionPosition.NoCondition;
            InsertionGuide.Clear();
            TemplateFind(GetDstItem(e), "ItemGrid").IsHitTestVisible = true;

            e.Handled = true;
        }
    }
}
