/*
 * Hosts the canvas and decides which key equivalents the view claims. It declines all of them
 * while a text view in the main window has focus. Otherwise it claims only keys that KeyCodeUtil
 * recognizes and that arrive without the Command modifier.
 */
using Foundation;
using System;
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Core.Utils;

using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Plugin.Mac.Views
{
    #region MainView

    /// <summary>
    /// キャンバスが置かれているView
    /// </summary>
    [Register("MainView")]
    public class MainView : ViewBase
    {
        /// <summary>
        /// Both constructors end in the empty Initialize, so native and nib creation go through one
        /// path.
        /// </summary>
        public MainView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public override bool PerformKeyEquivalent(NSEvent theEvent)
        {
            // メインウィンドウのフォーカスが文字入力ビュー（NSTextView）にある場合
            if (NSApplication.SharedApplication.MainWindow?.FirstResponder is NSTextView)
            {
                // Returning false leaves the key equivalent to other responders, so shortcuts
                // still reach them while text is being edited.
                return false;
            }

            // Commandキーが押されておらず、必要なキーが押された場合のみ処理済みとする
            return !theEvent.ModifierFlags.HasFlag(NSEventModifierMask.CommandKeyMask)
                && KeyCodeUtil.IsSpecifiedKeyCode(theEvent.KeyCode);
        }
    }

    #endregion
}
