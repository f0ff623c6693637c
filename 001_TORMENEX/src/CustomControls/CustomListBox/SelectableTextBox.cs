/*
 * Acts as the rename box inside a MultiSelectableListBoxItem: losing focus or pressing Enter
 * clears that item's IsEditing, and Ctrl+A selects all text. When ShouldSelectAll is true, the box
 * takes focus and selects its whole text each time it becomes visible, so entering edit mode
 * places the caret in it with the text selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TORMENEX.Utils;

namespace TORMENEX.CustomControls.CustomListBox
{
    public class SelectableTextBox : TextBox
    {
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            FinishEditing();
            base.OnLostFocus(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Enter ends the edit and is marked handled, so no newline is inserted.
            if (e.Key == Key.Return)
            {
                FinishEditing();
                e.Handled = true;
            }

            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                this.SelectAll();
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        void FinishEditing()
        {
            // Finds the nearest enclosing item, so the box is expected to sit inside one.
            TreeHelper.FindAncestor<MultiSelectableListBoxItem>(this).IsEditing = false;
        }

        #region ShouldSelectAll

        public static readonly DependencyProperty ShouldSelectAllProperty = DependencyProperty.Register(
            "ShouldSelectAll",
            typeof(bool),
            typeof(SelectableTextBox),
            new PropertyMetadata(false, ShouldSelectAllChanged)
        );

        public bool ShouldSelectAll
        {
            get => (bool)GetValue(ShouldSelectAllProperty);
            set => SetValue(ShouldSelectAllProperty, value);
        }

        /// <summary>
        /// Attaches or detaches a static handler, so an instance keeps no extra state for this.
        /// </summary>
        static void ShouldSelectAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textbox = d as TextBox;
            if ((bool)e.NewValue)
            {
                textbox.IsVisibleChanged += SelectableTextBox_IsVisibleChanged;
            }
            else
            {
                textbox.IsVisibleChanged -= SelectableTextBox_IsVisibleChanged;
            }
        }

        static void SelectableTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the box becomes visible, not when it is hidden.
            if ((bool)e.NewValue)
            {
                var textbox = sender as TextBox;
                textbox.Focus();
                textbox.SelectAll();
            }
        }

        #endregion
    }
}
