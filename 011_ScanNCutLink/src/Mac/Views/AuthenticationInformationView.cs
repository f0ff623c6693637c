/*
 * Nib-backed view for the authentication information dialog. Its constructors call an empty
 * Initialize; the labels, buttons and bindings are set up by
 * AuthenticationInformationViewController.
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
	[Register("AuthenticationInformationView")]
	public class AuthenticationInformationView : ViewBase
	{
		#region Constructors

		public AuthenticationInformationView(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public AuthenticationInformationView(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		void Initialize()
		{
		}
		#endregion
	}
}
