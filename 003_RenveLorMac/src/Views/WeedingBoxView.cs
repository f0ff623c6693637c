/*
 * Registers a plain NSView subclass by name so it can be created from a nib. Both native
 * constructors call an Initialize that does nothing.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using ScanCanvas.InputDevices;

namespace RenveLor.Mac.Views
{
    [Register("WeedingBoxView")]
    public class WeedingBoxView: AppKit.NSView
    {
        #region constructor
        public WeedingBoxView(IntPtr handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public WeedingBoxView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
        #endregion
    }
}
