/*
 * One context menu entry: its label, command, separator and check flags, and nested entries.
 */
namespace TORMENEX.Core.Interface
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    public interface IContextMenuItemContext
    {
        string DisplayName { get; }

        ICommand Command { get; }

        bool IsSeparator { get; }

        bool IsChecked { get; }

        ObservableCollection<IContextMenuItemContext> Children { get; }
    }
}
