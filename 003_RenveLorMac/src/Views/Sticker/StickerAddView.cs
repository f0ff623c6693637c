/*
 * Defines the sticker-add view, a nib-loadable ViewBase subclass; both constructors run an empty
 * Initialize hook, and the designer partial declares no outlets to release.
 */
using System;
using AppKit;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views.Sticker
{
    [Register("StickerAddView")]
    public partial class StickerAddView : ViewBase
    {
        #region Constructors
        public StickerAddView(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerAddView(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion


    }
}
