/*
 * A text box for inline editing inside a MultiSelectableTreeViewItem. Pressing Return or losing
 * focus ends editing by clearing the enclosing item's IsEditing flag, and Ctrl+A selects all text.
 * Setting ShouldSelectAll to true subscribes a handler that focuses the box and selects its whole
 * text each time it becomes visible, and setting it false unsubscribes that handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TORMENEX.Utils;
using static System.Windows.Input.Keyboard;

namespace TORMENEX.CustomControls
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
            if (e.Key == Key.Return)
            {
                FinishEditing();
                e.Handled = true;
            }

            // Modifiers is Keyboard.Modifiers through the static import, and the equality test
            // means Ctrl alone, so Ctrl+Shift+A does not match.
            if (e.Key == Key.A && Modifiers == ModifierKeys.Control)
            {
                SelectAll();
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        private void FinishEditing()
        {
            var tree = this.FindAncestor<MultiSelectableTreeViewItem>();
            tree.IsEditing = false;
        }


        public static readonly DependencyProperty ShouldSelectAllProperty = DependencyProperty.Register(
            "ShouldSelectAll", typeof(bool), typeof(SelectableTextBox), new PropertyMetadata(false)
            {
                PropertyChangedCallback = ShouldSelectAllChanged
            });

        public bool ShouldSelectAll
        {
            set { SetValue(ShouldSelectAllProperty, value); }
            get { return (bool) GetValue(ShouldSelectAllProperty); }
        }

        private static void ShouldSelectAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as SelectableTextBox;
            if ((bool)e.NewValue)
            {
                // The callback runs only when the value actually changes, so setting true twice
                // does not add the handler twice.
                sender.IsVisibleChanged += SelectableTextBox_IsVisibleChanged;
            }
            else
            {
                sender.IsVisibleChanged -= SelectableTextBox_IsVisibleChanged;
            }
            return;
        }

        private static void SelectableTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change from hidden to visible triggers focus and selection.
            if ((bool)e.NewValue)
            {
                var box = sender as SelectableTextBox;
                box.Focus();
                box.SelectAll();
            }
        }
    }
}
