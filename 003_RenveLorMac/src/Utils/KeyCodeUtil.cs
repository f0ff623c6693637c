/*
 * Turns NSEvent key events into SCKeyEventArgs and decides which keys count as special.
 * IsSpecialKey builds the arguments through CreateSCKeyEventArgs, then tests the key against fixed
 * key sets.
 */
using AppKit;
using ScanCanvas.Structures;

namespace RenveLor.Mac.Utils
{
    public static class KeyCodeUtil
    {
        public static bool IsSpecialKey(NSEvent theEvent)
        {
            var arg = CreateSCKeyEventArgs(theEvent, true);

            // These four keys count as special even when modifiers are held.
            if (arg.Key == SCKey.Backtick ||
                arg.Key == SCKey.LeftBracket ||
                arg.Key == SCKey.RightBracket ||
                arg.Key == SCKey.Minus)
            {
                return true;
            }

            // The remaining keys in the set count only when Shift, Command and Option are all up.
            if (arg.Shift || arg.Ctrl || arg.Alt) { return false; }
            return IsSpecifiedKeyCode(arg.Key);
        }

        public static bool IsSpecifiedKeyCode(ushort keyCode) => IsSpecifiedKeyCode(KeyCodeConverter.ToSCKey(keyCode));

        private static bool IsSpecifiedKeyCode(SCKey key)
        {
            return key == SCKey.LeftArrow ||
                key == SCKey.Delete ||
                key == SCKey.RightArrow ||
                key == SCKey.UpArrow ||
                key == SCKey.Space ||
                key == SCKey.DownArrow ||
                key == SCKey.Enter ||
                key == SCKey.Escape ||
                key == SCKey.Backtick ||
                key == SCKey.LeftBracket ||
                key == SCKey.RightBracket ||
                key == SCKey.Minus;
        }

        public static SCKeyEventArgs CreateSCKeyEventArgs(NSEvent theEvent, bool isFlash = false)
        {
            // isFlash=true marks the event as key-down and false (the default) as key-up. The ctrl
            // flag is taken from the Command key, not from Control.
            var modifiers = (theEvent).ModifierFlags;
            var result = new SCKeyEventArgs(
                key: KeyCodeConverter.ToSCKey((int)(theEvent).KeyCode),
                isDown: isFlash,
                isUp: !isFlash,
                shift: (modifiers & NSEventModifierMask.ShiftKeyMask) != 0,
                ctrl: (modifiers & NSEventModifierMask.CommandKeyMask) != 0,
                alt: (modifiers & NSEventModifierMask.AlternateKeyMask) != 0,
                isRepeat: (theEvent).IsARepeat
            );
            return result;
        }
    }
}
