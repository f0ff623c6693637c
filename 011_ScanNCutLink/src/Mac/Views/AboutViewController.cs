/*
 * Controls the about dialog loaded from the AboutView nib. InitializeViews sets the panel
 * background and the OK title. SetBindings uses an MvvmCross binding set to tie the version label
 * and the OK button to AboutDialogViewModel. Both methods use outlets filled from the nib, so the
 * view must already be loaded. The View and ViewModel properties only recast the base values.
 */
using System;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Services;
using Foundation;
using AppKit;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.Views
{
	[Register("AboutViewController")]
	public class AboutViewController : ViewControllerBase
	{
		#region Constructors

		public AboutViewController(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public AboutViewController(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		/// <summary>
		/// The parameterless constructor loads the AboutView nib from the main bundle.
		/// </summary>
		public AboutViewController() : base("AboutView", NSBundle.MainBundle)
		{
			this.Initialize();
		}

		void Initialize ()
		{
		}

		#region Life Cycle
		#endregion

		#region Initialization
		protected override void InitializeViews()
		{
			View.BackgroundColor = ColorUtil.PanelBackgroundColor;

			buttonOK.Title = Strings.BUTTON_TITLE_OK;
		}

		protected override void SetBindings()
		{
			var set = this.CreateBindingSet<AboutViewController, AboutDialogViewModel> ();
			set.Bind (labelVersion).For(v => v.StringValue).To (vm => vm.VersionLabel);
			// Binds the button's Activated event, so each click runs CloseDialogCommand.
			set.Bind (buttonOK).For("Activated").To (vm => vm.CloseDialogCommand);
			set.Apply ();
		}

		#endregion

		#endregion

		public new AboutView View
		{
			get { return (AboutView)base.View; }
		}

		public new AboutDialogViewModel ViewModel
		{
			get { return (AboutDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		[Outlet]
		AppKit.NSButton buttonOK { get; set; }

		[Outlet]
		AppKit.NSTextField labelVersion { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null, so no disposed control stays reachable.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (labelVersion != null) {
				labelVersion.Dispose ();
				labelVersion = null;
			}

			if (buttonOK != null) {
				buttonOK.Dispose ();
				buttonOK = null;
			}
		}
	}
}
