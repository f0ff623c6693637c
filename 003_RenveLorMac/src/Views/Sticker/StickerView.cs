/*
 * Wraps a native view as a ViewBase subclass. Both native constructors run the same empty
 * Initialize hook.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views.Sticker
{
	public partial class StickerView : ViewBase
	{
		public StickerView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public StickerView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

        void Initialize()
		{
		}
	}
}
