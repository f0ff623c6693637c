/*
 * Layer notifications with ids 100 to 104, each carrying the affected ILayer as Param. All are
 * Normal except ChangeProperty, which uses OnlyUpdate.
 */
namespace ScanCanvas.Messages
{
    public class LayerMessage_Base : SCMessageNoResult<ILayer>
    {
        public LayerMessage_Base(int id, ILayer layer) :
            base(id, layer, SCMessageBase.MessageType.Normal) { }
        /// <summary>
        /// The extra overload lets a subclass choose a message type other than Normal.
        /// </summary>
        public LayerMessage_Base(int id, ILayer layer, SCMessageBase.MessageType type) :
            base(id, layer, type) { }
    }

    // =======================================================

    public class LayerMessage_Create : LayerMessage_Base
    {
        public LayerMessage_Create(ILayer layer) :
            base(100, layer)
        { }
    }

    public class LayerMessage_Add : LayerMessage_Base
    {
        public LayerMessage_Add(ILayer layer) :
            base(101, layer)
        { }
    }

    public class LayerMessage_Remove : LayerMessage_Base
    {
        public LayerMessage_Remove(ILayer layer) :
            base(102, layer)
        { }
    }

    public class LayerMessage_ChangeProperty : LayerMessage_Base
    {
        /// <summary>
        /// OnlyUpdate plus Id-only equality means that posting this again removes any queued
        /// ChangeProperty, even one for a different layer, and appends the new one. Only the latest
        /// of them is delivered.
        /// </summary>
        public LayerMessage_ChangeProperty(ILayer layer) :
            base(103, layer, SCMessageBase.MessageType.OnlyUpdate)
        { }
    }

    public class LayerMessage_Selected : LayerMessage_Base
    {
        public LayerMessage_Selected(ILayer layer) :
            base(104, layer)
        { }
    }
}
