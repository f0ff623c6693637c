/*
 * Layer actions. The first five work on the current selection, while PushIntoFront and
 * MoveSelectedItem take explicit layer display objects.
 */
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Core.Services
{
    public interface ILayerActionService
    {
        
        void RemoveSelectedItems();
        void GroupingSelectedItems();
        void AttachSelectedItems();
        void CancelGrouping();
        void CancelAttachSet();
        void PushIntoFront(LayerDisplayObject source, LayerDisplayObject target);
        void MoveSelectedItem(LayerDisplayObject obj, LayerDisplayObject artBoard);

        
    }
}
