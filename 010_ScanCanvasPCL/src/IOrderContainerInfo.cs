/*
 * Describes one container in an ordering view: the original container, its layer or group, its
 * name, and its state flags.
 */
namespace ScanCanvas
{
    public interface IOrderContainerInfo
    {
        IBaseSCObjectContainer Org { get; }
        ILayer Layer { get; }
        IGroup Group { get; }

        string Name { get; }

        bool Selected { get; }
        bool Visible { get; }
        bool Locked { get; }

        bool IsGroup { get; }
        bool IsAsset { get; }
    }
}
