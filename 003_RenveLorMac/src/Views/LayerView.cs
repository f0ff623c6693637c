/*
 * Declares LayerView, a ViewBase subclass registered with Objective-C that adds nothing: both
 * constructors call an empty Initialize.
 */
using System;

using AppKit;
using Foundation;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
namespace RenveLor.Mac.Views
{
	[Register ("LayerView")]
	public class LayerView : ViewBase
	{
		public LayerView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public LayerView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
	}
}
