/*
 * Serves as the item container for a multi-select list box that handles its own mouse selection,
 * rename editing and drag-and-drop between items. A press records whether the item was already
 * selected and already editing, then selects it at once only if it was not yet selected. The
 * release uses that record either to start rename editing (a lone selected item, no modifier keys)
 * or to pass the click to the owning list box's SelectItem. Drag and drop handlers are static and
 * are attached or detached when AllowDrag or AllowDrop change, and all items share the drag start
 * point and the dragging flag. Whether a drop is allowed, and what it does, is decided by the
 * IListBoxItemContext in each item's DataContext, and InsertionGuide is shown on drag enter and
 * cleared on leave or drop.
 */
using TORMENEX.Core.Interface;
using TORMENEX.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TORMENEX.CustomControls.CustomListBox
{
    public class MultiSelectableListBoxItem : ListBoxItem
    {
        /// <summary>
        /// When true (the default), pressing F2 on the item puts it into edit mode.
        /// </summary>
        public static readonly DependencyProperty IsActiveF2ButtonProperty = DependencyProperty
            .Register(nameof(IsActiveF2Button), typeof(bool), typeof(MultiSelectableListBoxItem), new PropertyMetadata(true));

        public bool IsActiveF2Button
        {
            get { return (bool)GetValue(IsActiveF2ButtonProperty); }
            set { SetValue(IsActiveF2ButtonProperty, value); }
        }

        /// <summary>
        /// Value of IsSelected taken at mouse-down, before any selection change; mouse-up and
        /// SetIsEditingIfNeeded read it to tell a click on an already selected item from the click
        /// that selected it.
        /// </summary>
        bool hasBeenSelectedBeforeMouseDown = false;

        static MultiSelectableListBoxItem()
        {
            // Makes the item look up a default style keyed by its own type instead of
            // ListBoxItem's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectableListBoxItem), new FrameworkPropertyMetadata(typeof(MultiSelectableListBoxItem)));
        }

        public MultiSelectableListBoxItem()
        {
            // Both buttons use preview events on press, so selection runs before ListBoxItem's own
            // handling; the release uses the bubbling MouseLeftButtonUp.
            PreviewMouseLeftButtonDown += MultiSelectableListBoxItem_PreviewMouseLeftButtonDown;
            PreviewMouseRightButtonDown += MultiSelectableListBoxItem_PreviewMouseRightButtonDown;
            MouseLeftButtonUp += MultiSelectableListBoxItem_MouseLeftButtonUp;
            PreviewKeyDown += MultiSelectableListBoxItem_PreviewKeyDown;
        }

        private void MultiSelectableListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as DependencyObject);
            if (item == null) return;

            var lb = TreeHelper.FindAncestor<MultiSelectableListBox>(item);
            // With exactly one selected item and no modifier keys, the release can only start
            // rename editing and ItemMouseUp is skipped; for example, a plain left click on the
            // single selected item sets IsEditing, while the same click with three items selected
            // goes to ItemMouseUp.
            if (lb.GetSelectedItem().Count == 1 && Keyboard.Modifiers == ModifierKeys.None)
            {
                SetIsEditingIfNeeded(e.ChangedButton);
                return;
            }
            ItemMouseUp(sender, e);
        }

        ~MultiSelectableListBoxItem()
        {
            PreviewMouseLeftButtonDown -= MultiSelectableListBoxItem_PreviewMouseLeftButtonDown;
            PreviewMouseRightButtonDown -= MultiSelectableListBoxItem_PreviewMouseRightButtonDown;
            MouseLeftButtonUp -= MultiSelectableListBoxItem_MouseLeftButtonUp;
            PreviewKeyDown -= MultiSelectableListBoxItem_PreviewKeyDown;
        }

        private void MultiSelectableListBoxItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The right button takes the same path as the left, so a right click also selects an
            // item that is not yet selected.
            ItemMouseDown(sender, e);
        }

        private void MultiSelectableListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ItemMouseDown(sender, e);
        }
        private void MultiSelectableListBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is not marked handled, so it still reaches other handlers after edit mode
            // starts.
            if (IsActiveF2Button && e.Key == Key.F2)
            {
                IsEditing = true;
            }
        }


        /// <summary>
        /// Set by F2 or by a second click on a selected item, and cleared by SelectableTextBox when
        /// the edit ends.
        /// </summary>
        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public static readonly DependencyProperty IsEditingProperty = DependencyProperty
            .Register(nameof(IsEditing), typeof(bool), typeof(MultiSelectableListBoxItem), new PropertyMetadata(false));

        /// <summary>
        /// Declared with its own dependency property, so it is separate from the IsSelected
        /// inherited from ListBoxItem; the selection logic in this class reads only this one.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty
            .Register(nameof(IsSelected), typeof(bool), typeof(MultiSelectableListBoxItem), new PropertyMetadata(false));

        /// <summary>
        /// IsEditing as it was at mouse-down, so a click that ends an edit does not start a new one
        /// on release.
        /// </summary>
        bool isEdited;
        /// <summary>
        /// Static, so one lock serialises mouse-down and mouse-up handling across all items.
        /// </summary>
        static object syncObject = new object();
        
        // ListBoxItemの標準処理では、多重選択する場合が<ctrl>で<shift>を使えない為、自動でisSelectedが反転してしまいます。
        // なので<mouse down>の時、<ctrl><shift>が押されていない場合、処理を行わないようにして<click>で拾う<mouse down><mouse up>に変更します。    

        private void ItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            lock (syncObject)
            {
                // Both values are captured before SelectItem can change any state.
                isEdited = IsEditing;
                hasBeenSelectedBeforeMouseDown = IsSelected;
                
                var lbi = sender as MultiSelectableListBoxItem;
                var clickedLbi = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as DependencyObject);

                // Presses on a Button or ToggleButton inside the item are left to that control,
                // and the selection is not changed.
                if (TreeHelper.FindAncestor<Button>(e.OriginalSource as DependencyObject) != null 
                    || TreeHelper.FindAncestor<ToggleButton>(e.OriginalSource as DependencyObject) != null) return;
                // Only presses whose original source belongs to this very item are handled, not
                // those from a nested item.
                if (lbi == null || clickedLbi == null || lbi != clickedLbi) return;
                
                var ancester = TreeHelper.FindAncestor<MultiSelectableListBox>(clickedLbi);

                switch (Keyboard.Modifiers)
                {
                    // With Ctrl held, an already selected item is left alone here; ItemMouseUp
                    // passes it to SelectItem on release, so Ctrl-dragging a selection does not
                    // change it first.
                    case ModifierKeys.Control:
                        // crl+クリックしながらの<ドラッグ&ドロップ>を想定して保留。
                        if (!clickedLbi.IsSelected) ancester.SelectItem(clickedLbi, e.ChangedButton);

                        return;
                    // Shift is forwarded on every press, and ItemMouseUp has no Shift case, so a
                    // Shift click reaches SelectItem exactly once.
                    case ModifierKeys.Shift:
                        ancester.SelectItem(clickedLbi, e.ChangedButton);

                        return;
                    // Any other modifier combination, including Alt, is treated like no modifier
                    // on press.
                    default:
                    case ModifierKeys.None:
                        if (!clickedLbi.IsSelected) ancester.SelectItem(clickedLbi, e.ChangedButton);

                        break;
                }
            }
        }

        /// <summary>
        /// Second half of a click: with Ctrl, Alt or no modifier held, an item that was already
        /// selected before the press is passed to SelectItem on release. For example, a Ctrl click
        /// on a selected item does nothing on press and calls SelectItem here; a plain click on one
        /// of several selected items does the same.
        /// </summary>
        private void ItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            lock (syncObject)
            {
                var lbi = sender as MultiSelectableListBoxItem;
                var clickedLbi = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as DependencyObject);
                if (TreeHelper.FindAncestor<Button>(e.OriginalSource as DependencyObject) != null) return;
                if (lbi == null || clickedLbi == null || lbi != clickedLbi) return;

                var ancester = TreeHelper.FindAncestor<MultiSelectableListBox>(clickedLbi);

                switch (Keyboard.Modifiers)
                {
                    case ModifierKeys.Control:
                        if (hasBeenSelectedBeforeMouseDown)
                        {
                            ancester.SelectItem(clickedLbi, e.ChangedButton);
                        }

                        break;
                    case ModifierKeys.None:
                    case ModifierKeys.Alt:
                        if (hasBeenSelectedBeforeMouseDown)
                        {
                            ancester.SelectItem(clickedLbi, e.ChangedButton);
                        }

                        break;
                }
            }
        }



        /// <summary>
        /// MouseUpして該当するアイテムがリネームのための編集にはいるかを調べてtrue/falseを返します.
        /// </summary>
        private bool SetIsEditingIfNeeded(MouseButton mouseButton)
        {
            // For example, a left release with no modifiers on an item that was selected before
            // the press, is still selected and was not editing at the press sets IsEditing and
            // returns true; any failed condition returns false.
            if (hasBeenSelectedBeforeMouseDown && IsSelected && !isEdited && mouseButton == MouseButton.Left &&
                Keyboard.Modifiers == ModifierKeys.None)
            {
                IsEditing = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 要素のドラッグの有無を制御する依存関係プロパティ.
        /// </summary>
        public bool AllowDrag
        {
            get { return (bool)GetValue(AllowDragProperty); }
            set { SetValue(AllowDragProperty, value); }
        }

        public static readonly DependencyProperty AllowDragProperty =
         DependencyProperty.Register(nameof(AllowDrag), typeof(bool), typeof(MultiSelectableListBoxItem), new PropertyMetadata(false, AllowDragPropertyChanged));

        /// <summary>
        /// Called when AllowDrag changes; true attaches the three static drag handlers and false
        /// detaches them. Throws ArgumentException if the target is not a FrameworkElement.
        /// </summary>
        private static void AllowDragPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null) throw new ArgumentException();

            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += FrameworkElement_PreviewMouseLeftButtonDown;
                element.PreviewMouseRightButtonDown += FrameworkElement_PreviewMouseRightButtonDown;
                element.PreviewMouseMove += FrameworkElement_PreviewMouseMove;
            }
            else
            {
                element.PreviewMouseLeftButtonDown -= FrameworkElement_PreviewMouseLeftButtonDown;
                element.PreviewMouseRightButtonDown -= FrameworkElement_PreviewMouseRightButtonDown;
                element.PreviewMouseMove -= FrameworkElement_PreviewMouseMove;
            }
        }

        private static void FrameworkElement_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right press clears the start point, so moving with the right button held never
            // starts a drag.
            startPoint = null;
        }

        private static void FrameworkElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is taken relative to the window (GetPosition(null)), matching the
            // position read in PreviewMouseMove.
            startPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Static, so all items share one start point and one dragging flag.
        /// </summary>
        private static Point? startPoint;
        /// <summary>
        /// DoDragDrop blocks until the drop completes; the flag stops mouse-move events raised
        /// during that time from starting a second drag.
        /// </summary>
        private static bool IsDragging = false;

        private static void FrameworkElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!startPoint.HasValue) return;

            var pos = e.GetPosition(null);
            // Offset from the press point; for example, a start of (100, 50) and a current point
            // of (106, 50) give X = -6, which starts a drag if the horizontal minimum drag
            // distance is below 6.
            var diff = startPoint - pos;
            var point = diff.Value;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(point.X) > SystemParameters.MinimumHorizontalDragDistance
                    || Math.Abs(point.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    var element = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as FrameworkElement);
                    // No drag is started while the item is being renamed.
                    if (element.IsEditing) return;//リネーム中は処理しない

                    if (element == null) throw new ArgumentException();

                    if (!IsDragging)
                    {
                        IsDragging = true;
                        // The item itself is the payload, stored under its own type, which the
                        // drag enter, over and drop handlers look up with
                        // typeof(MultiSelectableListBoxItem).
                        DragDrop.DoDragDrop(element, element, DragDropEffects.Move);
                        IsDragging = false;
                    }
                }
            }
        }

        /// <summary>
        /// 要素のドロップの有無を制御する依存関係プロパティ.
        /// </summary>
        public bool AllowDrop
        {
            get { return (bool)GetValue(AllowDropProperty); }
            set { SetValue(AllowDropProperty, value); }
        }

        /// <summary>
        /// Declared here as a separate property; its change callback sets the inherited
        /// UIElement.AllowDrop and attaches the drop handlers.
        /// </summary>
        public static readonly DependencyProperty AllowDropProperty =
            DependencyProperty.Register(nameof(AllowDrop), typeof(bool), typeof(MultiSelectableListBoxItem), new PropertyMetadata(false, AllowDropPropertyChanged));

        private static void AllowDropPropertyChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            var element = s as UIElement;
            if (element == null) throw new ArgumentException();

            if ((bool)e.NewValue)
            {
                // The inherited AllowDrop must be true for WPF to raise drag events on the
                // element.
                element.AllowDrop = true;
                element.DragOver += UIElement_DragOver;
                element.DragEnter += UIElement_DragEnter;
                element.DragLeave += UIElement_DragLeave;
                element.Drop += UIElement_Drop;
            }
            else
            {
                element.AllowDrop = false;
                element.DragOver -= UIElement_DragOver;
                element.DragEnter -= UIElement_DragEnter;
                element.DragLeave -= UIElement_DragLeave;
                element.Drop -= UIElement_Drop;
            }
        }

        private static void UIElement_DragLeave(object sender, DragEventArgs e)
        {
            // Leaving clears the insertion guide only when the event came from inside an item.
            var item = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as FrameworkElement);
            if (item != null)
            {
                InsertionGuide.Clear();
            }
        }

        private static void UIElement_DragEnter(object sender, DragEventArgs e)
        {
            // Only drags that allow Move and carry an item payload are considered.
            if (e.AllowedEffects.HasFlag(DragDropEffects.Move)
                 && e.Data.GetDataPresent(typeof(MultiSelectableListBoxItem)))
            {
                var item = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as FrameworkElement);
                if (item != null)
                {
                    var dstCtx = item.DataContext as IListBoxItemContext;
                    // The target's context decides whether to show the guide, given the dragged
                    // item's context.
                    if (dstCtx != null && dstCtx.ShouldShowInsertionGuide(GetOrgItemContext(e)))
                    {
                        InsertionGuide.Show(TreeHelper.FindAncestor<MultiSelectableListBox>(item), item, dstCtx);
                    }
                }
            }
        }

        /// <summary>
        /// Context of the dragged item, read from the payload; GetDstItemContext reads the context
        /// of the item under the pointer.
        /// </summary>
        static IListBoxItemContext GetOrgItemContext(DragEventArgs e) => (e.Data.GetData(typeof(MultiSelectableListBoxItem)) as MultiSelectableListBoxItem).DataContext as IListBoxItemContext;
        static IListBoxItemContext GetDstItemContext(DragEventArgs e) => TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as FrameworkElement).DataContext as IListBoxItemContext;
        /// <summary>
        /// ドロップ可能なアイテムごとにドロップ可否を判定します。
        /// 最終的なドロップ可能判定は CanDrop を用いて行います。
        /// </summary>
        private static void UIElement_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects.HasFlag(DragDropEffects.Move)
                && e.Data.GetDataPresent(typeof(MultiSelectableListBoxItem)))
            {
                var orgCtx = GetOrgItemContext(e);

                // The target context's CanDrop gives Move or None; marking the event handled keeps
                // that choice from being changed further along the route.
                if (GetDstItemContext(e).CanDrop(orgCtx))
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
            e.Handled = true;
        }

        private static void UIElement_Drop(object sender, DragEventArgs e)
        {
            // A drop whose payload has no IListBoxItemContext is ignored.
            var orgCtx = GetOrgItemContext(e); if (orgCtx == null) return;

            //【メモ】ドロップ可能な場合はアイテム追加のメイン処理 
            var item = TreeHelper.FindAncestor<MultiSelectableListBoxItem>(e.OriginalSource as FrameworkElement);
            var dstCtx = item.DataContext as IListBoxItemContext;
            // CanDrop is checked again at drop time, and DropAction receives both the source and
            // target contexts.
            if (dstCtx.CanDrop(orgCtx))
            {
                dstCtx.DropAction(orgCtx, dstCtx);
            }

            // The guide is cleared whether or not the drop was carried out.
            InsertionGuide.Clear();
        }
    }
}
