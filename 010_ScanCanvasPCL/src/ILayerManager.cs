/*
 * Declares the manager of a document's layers. It creates, finds, removes and reorders layers and
 * tracks the selected one. It also searches objects by name and exposes the group manager.
 */
namespace ScanCanvas
{
    using System.Collections.Generic;

    public interface ILayerManager : IManagerBase
    {
        IGroupManager GroupManagerIntf { get; }

        ICollection<ILayer> Layers { get; }
        ILayer Selected { get; set; }

        ILayer Create(string name);

        ILayer Find(int id);

        ILayer Find(IScanCanvasObject obj);

        ILayer FindLayer(int objId);

        void Remove(int id);
        void Remove(ILayer item);

        void Move(int index, ILayer item);
        IScanCanvasObject FindScanCanvasObjectByName(string name);

        void Clear();
    }
}
