/*
 * Provides a ListBox whose selection is kept in the IsSelected flag of each IListBoxItemContext
 * data item instead of in the ListBox's own selection. It changes selection through calls to
 * SelectItem, which take a clicked MultiSelectableListBoxItem container and the mouse button. The
 * private anchorItem field is the state these calls share: plain clicks, right clicks and some
 * Ctrl clicks set it, Shift clicks read it as the start of a range, and a ViewAction set on the
 * ItemsSource clears it. Ctrl+A select-all is wired up through CtrlAIsEnable, and optional
 * predicates can limit what Ctrl and Shift clicks select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TORMENEX.Core.Interface;
using TORMENEX.Utils;

namespace TORMENEX.CustomControls.CustomListBox
{
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(MultiSelectableListBoxItem))]
    public class MultiSelectableListBox : ListBox
    {
        /// <summary>
        /// Container where a Shift range starts; while it is null, a Shift click acts like a plain
        /// click and sets it.
        /// </summary>
        private MultiSelectableListBoxItem anchorItem;

        /// <summary>
        /// Defaults to false; each change in value adds or removes the static Ctrl+A handler on
        /// PreviewKeyDown.
        /// </summary>
        public static readonly DependencyProperty CtrlAIsEnableProperty =
            DependencyProperty.Register("CtrlAIsEnable", typeof(bool), typeof(MultiSelectableListBox),
                                        new PropertyMetadata(false, CtrlAIsEnablePropertyChanged));

        public static readonly DependencyProperty ControlSelectConditionProperty =
            DependencyProperty.Register("ControlSelectCondition",
                                        typeof(Func<List<IListBoxItemContext>, IListBoxItemContext, bool>),
                                        typeof(MultiSelectableListBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ShiftSelectConditionProperty =
            DependencyProperty.Register("ShiftSelectCondition", typeof(Func<IListBoxItemContext, IListBoxItemContext, bool>),
                                        typeof(MultiSelectableListBox), new PropertyMetadata(null));

        static MultiSelectableListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectableListBox),
                                                     new FrameworkPropertyMetadata(typeof(MultiSelectableListBox)));
        }

        /// <summary>
        /// Runs only when Control is the sole modifier; it flags every IListBoxItemContext item and
        /// leaves e.Handled unset.
        /// </summary>
        private static void MultiSelectableListBox_KeyDown(object sender, KeyEventArgs e)
        {
            MultiSelectableListBox listBox = sender as MultiSelectableListBox;
            if ((e.Key == Key.A) && (Keyboard.Modifiers == ModifierKeys.Control))
            {
                foreach (IListBoxItemContext iListBox in listBox.GetAllItem(listBox))
                {
                    iListBox.IsSelected = true;
                }
            }
        }

        public bool CtrlAIsEnable
        {
            get { return (bool)GetValue(CtrlAIsEnableProperty); }
            set { SetValue(CtrlAIsEnableProperty, value); }
        }

        private static void CtrlAIsEnablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // The search starts at d, the list box whose property changed; if it finds no
            // MultiSelectableListBox, an ArgumentException is thrown.
            MultiSelectableListBox parent = TreeHelper.FindAncestor<MultiSelectableListBox>(d);
            if (parent == null)
            {
                throw new ArgumentException();
            }
            if ((bool)e.NewValue)
            {
                // WPF calls this callback only when the value really changes, so setting true
                // twice does not attach the handler twice.
                parent.PreviewKeyDown += MultiSelectableListBox_KeyDown;
            }
            else
            {
                parent.PreviewKeyDown -= MultiSelectableListBox_KeyDown;
            }
        }
      
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // Only a source that implements IViewActionContainer gets the reset action; assigning
            // it replaces any ViewAction the source already had.
            IViewActionContainer viewActionObject = this.ItemsSource as IViewActionContainer;
            if (viewActionObject != null)
            {
                viewActionObject.ViewAction = () => { anchorItem = null; };
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Containers must be of this type because SelectItem takes a
            // MultiSelectableListBoxItem.
            return new MultiSelectableListBoxItem();
        }

        /// <summary>
        /// Right click with no modifiers, left click with none, Ctrl or Shift each take their own
        /// branch; any other combination, such as Ctrl+Shift, changes nothing.
        /// </summary>
        public void SelectItem(MultiSelectableListBoxItem listBoxItem, MouseButton mouseButton)
        {
            if (listBoxItem == null)
            {
                return;
            }

            if ((mouseButton == MouseButton.Right) && (Keyboard.Modifiers == ModifierKeys.None))
            {
                // A right click inside the current selection keeps it as it is; a right click on
                // an unselected item makes that item the only one selected. The anchor moves in
                // both cases.
                if (GetSelectedItem().Count(e => e.Equals(listBoxItem.DataContext)) == 0)
                {
                    SelectSingleItem(listBoxItem);
                }
                UpdateAnchor(listBoxItem);
            }

            if (mouseButton == MouseButton.Left)
            {
                if ((Keyboard.Modifiers == ModifierKeys.None))
                {
                    SelectSingleItem(listBoxItem);
                    UpdateAnchor(listBoxItem);
                }
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // The anchor moves only when the item was unselected before this click, so
                    // Ctrl-clicking to deselect an item leaves the anchor where it was.
                    if (GetSelectedItem().Count(e => e.Equals(listBoxItem.DataContext)) == 0)
                    {
                        UpdateAnchor(listBoxItem);
                    }
                    ControlSelectItem(listBoxItem);
                }
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    ShiftSelectItem(listBoxItem);
                }
            }
        }

        private void UpdateAnchor(MultiSelectableListBoxItem listBoxItem)
        {
            anchorItem = listBoxItem;
        }

        private void SelectSingleItem(MultiSelectableListBoxItem listBoxItem)
        {
            // Clears the flags on every data item, then sets IsSelected on the clicked container.
            UnSelectAllItem(this);
            listBoxItem.IsSelected = true;
        }

        private void UnSelectAllItem(ItemsControl itemsControl)
        {
            foreach (IListBoxItemContext item in GetAllItem(itemsControl))
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// 选择Control按下时使用的条件。
        /// </summary>
        public Func<List<IListBoxItemContext>, IListBoxItemContext, bool> ControlSelectCondition
        {
            get { return (Func<List<IListBoxItemContext>, IListBoxItemContext, bool>)GetValue(ControlSelectConditionProperty); }
            set { SetValue(ControlSelectConditionProperty, value); }
        }

        private void ControlSelectItem(MultiSelectableListBoxItem listBoxItem)
        {

            // The condition gets the current selection and the clicked item's data, or null if
            // that data is not an IListBoxItemContext; it is checked before both selecting and
            // deselecting.
            if (ControlSelectCondition == null || ControlSelectCondition(GetSelectedItem(), listBoxItem.DataContext as IListBoxItemContext))
            {
                listBoxItem.IsSelected = !listBoxItem.IsSelected;
            }
        }

        /// <summary>
        /// 选择Shift按下时使用的条件。
        /// </summary>
        public Func<IListBoxItemContext, IListBoxItemContext, bool> ShiftSelectCondition
        {
            get { return (Func<IListBoxItemContext, IListBoxItemContext, bool>)GetValue(ShiftSelectConditionProperty); }
            set { SetValue(ShiftSelectConditionProperty, value); }
        }

        private void ShiftSelectItem(MultiSelectableListBoxItem listBoxItem)
        {
            // Selection is cleared first, so the range replaces the earlier selection; if the
            // clicked data is not an IListBoxItemContext, the method returns with nothing
            // selected.
            UnSelectAllItem(this);
            IListBoxItemContext item = listBoxItem.DataContext as IListBoxItemContext;
            IListBoxItemContext anchorbox = anchorItem?.DataContext as IListBoxItemContext;

            if (item == null)
            {
                return;
            }

            if (anchorbox == null)
            {
                SelectSingleItem(listBoxItem);
                UpdateAnchor(listBoxItem);
                return;
            }

            List<IListBoxItemContext> items = GetAllItem(this);
            bool isEndPoint = false;
            bool isTurna = false;
            bool isEq = false;
            // The items are walked in order, and isTurna flips at each endpoint, which are matched
            // by reference. For items A B C D E with the anchor on B and a click on D: B flips
            // isTurna to true and is selected, C is selected, D flips it back to false but is
            // still selected as an endpoint, and A and E stay unselected.
            foreach (IListBoxItemContext i in items)
            {
                isEndPoint = (i == item) || (i == anchorbox);
                isEq = (i == item) && (i == anchorbox);
                if (isEndPoint)
                {
                    isTurna = !isTurna;
                }
                if (isTurna || isEndPoint || isEq)
                {
                    // Each candidate in the range, the endpoints included, is checked against the
                    // anchor's data.
                    if (ShiftSelectCondition == null || ShiftSelectCondition(anchorbox, i))
                    {
                        i.IsSelected = true;
                    }
                }
                // When the anchor is the clicked item, isTurna flips only once, so the loop stops
                // here; without the break, every item after it would be selected as well.
                if (isEq)
                {
                    break;
                }
            }
        }

        public List<IListBoxItemContext> GetSelectedItem()
        {
            // Reads the data items' IsSelected flags, not ListBox.SelectedItems.
            return GetAllItem(this).Where(i => i.IsSelected).ToList();
        }
        private List<IListBoxItemContext> GetAllItem(ItemsControl itemsControl)
        {
            // Items that do not implement IListBoxItemContext are dropped.
            return itemsControl.Items.OfType<IListBoxItemContext>().ToList();
        }
    }
}
