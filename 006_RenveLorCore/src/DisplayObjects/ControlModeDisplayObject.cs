/*
 * A control-mode entry counts as activated unless it is the Rhinestone mode, which is activated
 * only while CanvasAccessUtil.ActivatedRhinestone is true.
 */
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.DisplayObjects
{
    public class ControlModeDisplayObject : ImageTextDisplayObject
    {
        public ControlModeTypes Type { get; set; }

        public bool IsActivated
        {
            get
            {
                return Type != ControlModeTypes.Rhinestone || CanvasAccessUtil.ActivatedRhinestone;
            }
        }
    }
}
