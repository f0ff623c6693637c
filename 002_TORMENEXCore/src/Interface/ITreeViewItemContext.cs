/*
 * An insertable tree node with parent and children links, a Hierarchy number, selection, editing
 * and expansion flags, change notification, and a two-item drop action.
 */
namespace TORMENEX.Core.Interface
{
    using System;
    using System.ComponentModel;

    using TORMENEX.Core.Model;

    public interface ITreeViewItemContext : IInsertableItemContext, INotifyPropertyChanged
    {
        ITreeViewItemContext Parent { get; set; }

        ObservableCollectionEx<ITreeViewItemContext> Children { get; set; }

        int Hierarchy { get; set; }

        bool IsSelected { get; set; }

        bool IsEditing { get; set; }

        bool IsExpanded { get; set; }

        Action<ITreeViewItemContext, ITreeViewItemContext> DropAction { get; }
    }
}
