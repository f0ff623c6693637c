/*
 * Reports modifier key state. StartWatchModifierKeys registers an Action callback and returns a
 * bool, and EndWatchModifierKeys is its closing call.
 */
namespace ScanCanvas
{
    using ScanCanvas.Structures;
    using System;

    public interface IKeyboardDevice
    {
        bool Shift { get; }
        bool Control { get; }
        bool Alt { get; }
        bool Command { get; }

        bool RawControl { get; }

        bool StartWatchModifierKeys(Action callback);
        void EndWatchModifierKeys(); 
    }
}
