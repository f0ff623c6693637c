/*
 * Controls a dialog that shows the signed-in canvas user name with a logout button and a cancel
 * button. InitializeViews fills the fixed label texts and takes both button titles from the view
 * model's CommonButtonList. It also wires each button's click to ButtonSelectedCommand with the
 * matching list entry. SetBindings then binds the ID label to CanvasUserName. The list needs at
 * least two entries, the first for logout and the second for cancel, or the index lookups throw.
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
	[Register("AuthenticationInformationViewController")]
	public class AuthenticationInformationViewController : ViewControllerBase
	{
		#region Constructors

		public AuthenticationInformationViewController(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public AuthenticationInformationViewController(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		public AuthenticationInformationViewController() : base("AuthenticationInformationView", NSBundle.MainBundle)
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
			labelIDTitle.StringValue = Strings.TITLE_CANVAS_LOGIN_ID;
			labelWarning.StringValue = Strings.LABEL_WARNING_LOGOUT;
			// Index 0 is the logout entry and index 1 the cancel entry; the click handlers below
			// use the same indexes, so each title stays paired with its command.
			buttonLogout.Title = ViewModel.CommonButtonList [0].BaseDialogButtonTitle;
			buttonCancel.Title = ViewModel.CommonButtonList [1].BaseDialogButtonTitle;

			// Each click passes its own list entry to one shared command, so the command tells the
			// buttons apart by entry rather than by sender.
			buttonLogout.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [0]);
			};
			buttonCancel.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [1]);
			};
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<AuthenticationInformationViewController, AuthenticationInformationViewModel> ();
			// Keeps the ID label's text in step with CanvasUserName.
			set.Bind (labelID).For(v => v.StringValue).To (vm => vm.CanvasUserName);
			set.Apply ();
		}
		#endregion

		#endregion

		public new AuthenticationInformationView View
		{
			get { return (AuthenticationInformationView)base.View; }
		}

		public new AuthenticationInformationViewModel ViewModel
		{
			get { return (AuthenticationInformationViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton buttonLogout { get; set; }

		[Outlet]
		AppKit.NSTextField labelID { get; set; }

		[Outlet]
		AppKit.NSTextField labelIDTitle { get; set; }

		[Outlet]
		AppKit.NSTextField labelWarning { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (labelIDTitle != null) {
				labelIDTitle.Dispose ();
				labelIDTitle = null;
			}

			if (labelID != null) {
				labelID.Dispose ();
				labelID = null;
			}

			if (labelWarning != null) {
				labelWarning.Dispose ();
				labelWarning = null;
			}

			if (buttonLogout != null) {
				buttonLogout.Dispose ();
				buttonLogout = null;
			}

			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}
		}
	}
}
