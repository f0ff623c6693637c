/*
 * Abstract BaseGroup subclass that adds nothing and forwards every constructor argument, including
 * isAsset, unchanged.
 */
using ScanCanvas.Structures;
using ScanCanvas.Collections;

namespace ScanCanvas.Group
{
    public abstract class SpecialGroup : BaseGroup
    {
        #region overridable methods

        public SpecialGroup(IGroupManager owner, string name, bool isAsset, bool needMessage) : base(owner, name, isAsset, needMessage)
        {
        }

        #endregion
    }
}
