/*
 * Nib-backed view for the about dialog. Both constructors call Initialize, which does nothing, so
 * the view's setup is done in AboutViewController.
 */
using System;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using Foundation;
using AppKit;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Models;
using CoreGraphics;

namespace RenveLor.Mac.Views
{
	[Register("AboutView")]
	public class AboutView : ViewBase
	{
		#region Constructors

		public AboutView(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public AboutView(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		void Initialize()
		{
		}
		#endregion
	}
}
