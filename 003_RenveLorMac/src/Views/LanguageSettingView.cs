/*
 * Registers an AppKit view class under a fixed Objective-C name for the language setting dialog.
 * Both native constructors call an empty Initialize.
 */
using System;
using AppKit;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;
using Foundation;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Cell;
using ScanCanvas.Canvas;

namespace RenveLor.Mac.Views
{
    [Register("LanguageSettingView")]
    public class LanguageSettingView : ViewBase
    {
        public LanguageSettingView(IntPtr handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public LanguageSettingView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
