/*
 * Gives a sub-manager a link back to its owning IManager and an item order.
 */
namespace ScanCanvas
{
    public interface IManagerBase
    {
        IManager Owner { get; }
        CollectionOrder ItemOrder { get; }
    }
}
