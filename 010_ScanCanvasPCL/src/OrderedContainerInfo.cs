/*
 * Wraps either a layer or a group, depending on the constructor used. Org holds the same object
 * typed as a container, and name, selection, visibility and lock state are forwarded to it.
 */
namespace ScanCanvas
{
    /// <summary>
    /// 重なり順に列挙するときのコンテナ（レイヤー・グループ）の情報
    /// </summary>
    public class OrderedContainerInfo : IOrderContainerInfo
    {
        public IBaseSCObjectContainer Org { get; private set; }
        public ILayer Layer { get; private set; }
        public IGroup Group { get; private set; }

        public OrderedContainerInfo(ILayer layer)
        {
            Org = layer;
            Layer = layer;
        }

        public OrderedContainerInfo(IGroup group)
        {
            Org = group;
            Group = group;
        }

        /// <summary>
        /// Layer takes precedence; when the wrapper was built from a group, Layer is null and Group
        /// is read. A null constructor argument makes these properties throw.
        /// </summary>
        public string Name => Layer != null ? Layer.Name : Group.Name;
        public bool Selected => Layer != null ? Layer.Selected : Group.Selected;
        public bool Visible => Layer != null ? Layer.Visible : Group.Visible;
        public bool Locked => Layer != null ? Layer.Locked : Group.Locked;
        public bool IsGroup => Group != null;
        /// <summary>
        /// This is always false for layers; for groups it is the group's own IsAsset.
        /// </summary>
        public bool IsAsset => Group != null && Group.IsAsset;
    }
}
