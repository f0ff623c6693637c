/*
 * Shows the license dialog. The explanation label and the OK title come from localized resources,
 * and the license body is copied from the view model's LicenseText into an NSTextView. A click on
 * OK sends the first common button to ButtonSelectedCommand. The binding set holds no bindings, so
 * all wiring is done directly in InitializeViews.
 */
using System;

using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace RenveLor.Mac.Views
{
	[Register ("LicenseViewController")]
	public class LicenseViewController : RenveLor.Mac.Views.Base.ViewControllerBase
    {
        #region Constructors

        // Called when created from unmanaged code
        public LicenseViewController (nint handle) : base (handle)
		{
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
		public LicenseViewController (NSCoder coder) : base (coder)
		{
            Initialize ();
        }

		// Call to load from the XIB/NIB file
		public LicenseViewController () : base ("LicenseView", NSBundle.MainBundle)
		{
            Initialize ();
        }

		// Shared initialization code
		void Initialize ()
		{
		}

        protected override void InitializeViews ()
        {
            buttonOK.Title = Resources.Strings.Resources.BUTTON_TITLE_OK; 
            labelExplanation.StringValue = Resources.Strings.Resources.LABEL_LICENSE_EXPLANATION;
			// Reads ViewModel.LicenseText, so the view model must be assigned before
			// InitializeViews runs. BeginEditing and EndEditing group the text replacement into
			// one text storage edit.
			textLicense.TextStorage.BeginEditing ();
			textLicense.TextStorage.SetString (new Foundation.NSAttributedString (ViewModel.LicenseText));
			textLicense.TextStorage.EndEditing ();
			// Resizes the text view to fit the text it now holds.
			textLicense.SizeToFit();

			// ViewModel is read when the click happens, and CommonButtonList must hold at least
			// one entry at that time.
			buttonOK.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
			};
        }

		protected override void SetBindings ()
        {
            var set = this.CreateBindingSet<LicenseViewController, RenveLor.Core.ViewModels.LicenseDialogViewModel>();
        
            // Applies an empty set, because the OK button is handled by the event handler in
            // InitializeViews rather than by a binding.
            set.Apply();
        }

		public new LicenseView View {
            get { return (LicenseView)base.View; }
        }

        /// <summary>
        /// The setter stores into the base ViewModel, and the getter casts it back, throwing
        /// InvalidCastException for any other view model type.
        /// </summary>
        public new RenveLor.Core.ViewModels.LicenseDialogViewModel ViewModel
        {
            get { return (RenveLor.Core.ViewModels.LicenseDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title {
            get {
                return Resources.Strings.Resources.TITLE_LICENSE;
            }
        }

        #endregion

		[Outlet]
		NSButton buttonOK { get; set; }

		[Outlet]
		NSTextField labelExplanation { get; set; }

		[Outlet]
		NSTextView textLicense { get; set; }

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
