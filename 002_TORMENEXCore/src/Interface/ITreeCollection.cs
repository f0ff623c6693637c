/*
 * Selection operations over tree items: select all, replace or clear the selection, and three item
 * lists, one taking a parent.
 */
namespace TORMENEX.Core.Interface
{
    using System.Collections.Generic;

    public interface ITreeCollection
    {
        void SelectAllItem();

        void ClearAndSelectItems(params ITreeViewItemContext[] items);

        void ClearSelection();

        IList<ITreeViewItemContext> GetAllSelectedItemList();

        IList<ITreeViewItemContext> GetAllItemList();

        IList<ITreeViewItemContext> GetAllItemList(ITreeViewItemContext parent);
    }
}
