/*
 * Controls the license dialog loaded from the LicenseView nib. InitializeViews puts the view
 * model's LicenseText into the text view, sizes the view to the text and scrolls back to the top.
 * It also sends the OK click to ButtonSelectedCommand with the first entry of CommonButtonList.
 * SetBindings applies a binding set that has no bindings.
 */
using System;
using RenveLor.Mac.Views.Base;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Core.Constants;
using RenveLor.Mac.Services;
using Foundation;
using AppKit;
using MvvmCross.Platform;
using MvvmCross.Platform.WeakSubscription;
using RenveLor.Core.Managers;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Enums;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.UserTicket;
using MvvmCross.Core.ViewModels;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.Views
{
	[Register("LicenseViewController")]
	public class LicenseViewController : ViewControllerBase
	{
		#region Constructors

		public LicenseViewController(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public LicenseViewController(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		public LicenseViewController() : base("LicenseView", NSBundle.MainBundle)
		{
			this.Initialize ();
		}

		void Initialize ()
		{
		}

		#region Life Cycle
		#endregion

		#region Initialization
		protected override void InitializeViews ()
		{
			buttonOK.Title = Strings.BUTTON_TITLE_OK;
			labelExplanation.StringValue = Strings.LABEL_LICENSE_EXPLANATION;
			// Replacing the storage inside a BeginEditing/EndEditing pair applies the new text as
			// a single edit before the view is sized.
			textLicense.TextStorage.BeginEditing ();
			textLicense.TextStorage.SetString (new NSAttributedString(ViewModel.LicenseText));
			textLicense.TextStorage.EndEditing ();
			// Resizes the text view to the new text so the scroll area covers the whole license.
			textLicense.SizeToFit ();
			// Scrolls to the end of the text and then to point (0, 0), so the dialog opens showing
			// the start of the license.
			textLicense.ScrollRangeToVisible (new NSRange (textLicense.String.Length, 0));
			textLicense.ScrollPoint (new CoreGraphics.CGPoint (0f, 0f));

			buttonOK.Activated += (sender, e) => {
				// There is only one button, so list entry 0 stands for OK.
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [0]);
			};
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<LicenseViewController, LicenseDialogViewModel> ();
			set.Apply ();
		}
		#endregion

		#endregion

		public new LicenseView View
		{
			get { return (LicenseView)base.View; }
		}

		public new LicenseDialogViewModel ViewModel
		{
			get { return (LicenseDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		[Outlet]
		AppKit.NSButton buttonOK { get; set; }

		[Outlet]
		AppKit.NSTextField labelExplanation { get; set; }

		[Outlet]
		AppKit.NSTextView textLicense { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (labelExplanation != null) {
				labelExplanation.Dispose ();
				labelExplanation = null;
			}

			if (buttonOK != null) {
				buttonOK.Dispose ();
				buttonOK = null;
			}

			if (textLicense != null) {
				textLicense.Dispose ();
				textLicense = null;
			}
		}
	}
}
