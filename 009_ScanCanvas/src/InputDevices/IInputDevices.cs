/*
 * Reports keyboard modifier state and watches it for changes, next to a holder that builds one
 * keyboard and one mouse device. `KeyboardDevice` reads Alt, Control and Shift live from WPF's
 * `Keyboard.Modifiers` and keeps a snapshot for comparison. `StartWatchModifierKeys` polls through
 * a `TaskHelper`, does each comparison on the UI thread and calls the callback when the snapshot
 * differs. `EndWatchModifierKeys` clears the continue flag and the helper, so `Start` can then be
 * called again.
 */
using System;
using System.Windows.Input;
using System.Windows;
using ScanCanvas.Misc;
using System.Windows.Threading;
using ScanCanvas.InputDevices;

namespace ScanCanvas.InputDevices
{
    ///  
    /// Input devices.
    ///  
    public class InputDevices : IInputDevices
    {
        ///  
        /// Keyboard device.  
        ///  
        public IKeyboardDevice Keyboard { get; private set; }

        ///  
        /// Mouse device.  
        ///  
        public IMouseDevice Mouse { get; private set; }

        /// 
        /// Creates a new instance of the class.
        /// 
        public InputDevices()
        {
            Keyboard = new KeyboardDevice();
            Mouse = new MouseDevice();
        }
    }

    ///  
    /// Keyboard device.  
    ///  
    public class KeyboardDevice : IKeyboardDevice
    {
        private TaskHelper mTaskHelper = null;
        private bool mContinues;
        private Action mCallback;
        private bool mOldAlt;
        private bool mOldControl;
        private bool mOldShift;

        /// <summary>
        /// Alt, Control and Shift are read from the live WPF modifier state on every access and are
        /// never cached.
        /// </summary>
        public bool Alt { get { return (Keyboard.Modifiers & ModifierKeys.Alt) != 0; } }

        public bool Control { get { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; } }

        public bool Shift { get { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; } }

        public bool Command { get { return false; } }

        public bool RawControl { get { return Control; } }

        /// <summary>
        /// Records the current modifiers so a later poll can tell whether any of them changed.
        /// </summary>
        private void SetOldModifiers()
        {
            mOldAlt = Alt;
            mOldControl = Control;
            mOldShift = Shift;
        }

        /// <summary>
        /// While a watch is running, a second call returns false and leaves the existing callback
        /// in place.
        /// </summary>
        public bool StartWatchModifierKeys(Action callback)
        {
            if (mTaskHelper != null)
                return false;
            mCallback = callback;
            // The snapshot is taken before polling starts, so only changes made after this call
            // fire the callback.
            SetOldModifiers();
            mContinues = true;
            mTaskHelper = new TaskHelper();
            mTaskHelper.Execute(() =>
            {
                // The `?.` skips the UI-thread check once `EndWatchModifierKeys` has nulled the
                // helper.
                mTaskHelper?.CallInUIThread(() =>
                {
                    if (mOldAlt != Alt || mOldControl != Control || mOldShift != Shift)
                    {
                        // The snapshot is refreshed before the callback runs, so one key change
                        // fires it only once.
                        SetOldModifiers();
                        mCallback?.Invoke();
                    }
                });
                // The poll delegate hands `mContinues` back to `TaskHelper`, and
                // `EndWatchModifierKeys` sets it to false.
                return mContinues;
            }, 100);
            return true;
        }

        public void EndWatchModifierKeys()
        {
            mContinues = false;
            mTaskHelper = null;
        }
    }
}
