/*
 * AppKit view that declines key equivalents while a text view has focus, and otherwise claims only
 * keys that KeyCodeUtil treats as special.
 */
using System;
using AppKit;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Base;
using Foundation;

namespace RenveLor.Mac.Views
{
	[Register("MainView")]
	public class MainView : ViewBase
	{
		#region Constructors

		public MainView(IntPtr handle) : base(handle)
		{
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public MainView(NSCoder coder) : base(coder)
		{
			this.Initialize();
		}

		void Initialize()
		{
		}

		#endregion

		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			// Returning false leaves the key to normal handling.
			if (NSApplication.SharedApplication.MainWindow?.FirstResponder is NSTextView)
				return false;

			return KeyCodeUtil.IsSpecialKey(theEvent);
		}
	}
}
