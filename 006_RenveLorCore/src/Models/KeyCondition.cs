/*
 * Describes a key plus exact Ctrl and Shift states. IsMatch requires all three to be equal, so a
 * condition for S with Ctrl only does not match Ctrl+Shift+S.
 */
using ScanCanvas.Structures;

namespace RenveLor.Core.Models
{
    public class KeyCondition
    {
        public SCKey Key { get; private set; }

        public bool Ctrl { get; private set; }

        public bool Shift { get; private set; }



        /// <summary>
        /// Modifiers default to false, which means a plain key press.
        /// </summary>
        public KeyCondition(SCKey key,
                            bool ctrl = false,
                            bool shift = false)
        {
            this.Key = key;
            this.Ctrl = ctrl;
            this.Shift = shift;
        }



        public bool IsMatch(SCKey key,
                            bool ctrl,
                            bool shift)
        {
            return (key == this.Key) && (ctrl == this.Ctrl) && (shift == this.Shift);
        }
    }
}
