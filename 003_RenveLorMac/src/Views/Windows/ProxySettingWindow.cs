/*
 * Window class registered as ProxySettingWindow; ProxySettingWindowController casts its window to
 * this type, and it adds no behavior beyond NSWindow.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Views.Windows
{
    [Register("ProxySettingWindow")]
	public class ProxySettingWindow : NSWindow
	{
        public ProxySettingWindow (IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public ProxySettingWindow (NSCoder coder) : base (coder)
        {
        }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
