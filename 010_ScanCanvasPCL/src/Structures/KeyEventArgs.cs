/*
 * Carries the data of one key event: the key, down and up flags, the Shift, Ctrl and Alt modifier
 * states, and a repeat flag. The constructor sets all of them once, because the setters are
 * private.
 */
namespace ScanCanvas.Structures
{
    using System;

    /// <summary>
    /// キーイベントのデータです。
    /// </summary>
    public class SCKeyEventArgs : EventArgs
    {
        public bool IsDown { get; private set; }
        public bool IsUp { get; private set; }
        public SCKey Key { get; private set; }

        public bool Shift { get; private set; }
        public bool Ctrl { get; private set; }
        public bool Alt { get; private set; }
        public bool IsRepeat { get; private set; }

        /// <summary>
        /// IsDown and IsUp are taken as separate arguments and stored as given. isRepeat is false
        /// when the caller leaves it out.
        /// </summary>
        public SCKeyEventArgs(SCKey key, bool isDown, bool isUp, bool shift, bool ctrl, bool alt, bool isRepeat = false)
        {
            this.Key = key;
            this.IsDown = isDown;
            this.IsUp = isUp;

            this.Shift = shift;
            this.Ctrl = ctrl;
            this.Alt = alt;
            this.IsRepeat = isRepeat;
        }
    }
}
