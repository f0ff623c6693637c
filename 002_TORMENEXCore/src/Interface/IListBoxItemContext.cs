/*
 * An insertable list item with selection state and a two-item drop action.
 */
namespace TORMENEX.Core.Interface
{
    using System;

    public interface IListBoxItemContext : IInsertableItemContext
    {
        bool IsSelected { get; set; }

        Action<IListBoxItemContext, IListBoxItemContext> DropAction { get; }
    }
}
