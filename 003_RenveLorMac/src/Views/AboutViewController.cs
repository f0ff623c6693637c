/*
 * Builds the About dialog. It sets the panel background colour and the localized OK title, binds
 * the version label to the view model's VersionLabel, and makes a click on OK run the view model's
 * close command. View and ViewModel are typed casts of the base members, and
 * ReleaseDesignerOutlets disposes the nib outlets.
 */
using System;
using AppKit;
using Foundation;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Utils;
using RenveLor.Core.ViewModels;

namespace RenveLor.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the AboutView nib can
    /// refer to it.
    /// </summary>
    [Register ("AboutViewController")]
    public class AboutViewController : ViewControllerBase
    {
        public AboutViewController (nint handle) : base (handle)
        {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public AboutViewController (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        /// <summary>
        /// Passes the nib name "AboutView" and the main bundle to the base, so the outlets below
        /// come from that nib.
        /// </summary>
        public AboutViewController () : base("AboutView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        protected override void InitializeViews ()
        {
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;

            buttonOK.Title = Resources.BUTTON_TITLE_OK;
        }

        protected override void SetBindings ()
        {
            var set = this.CreateBindingSet<AboutViewController, AboutDialogViewModel>();

            // The label's text follows VersionLabel.
            set.Bind(labelVersion).For(v => v.StringValue).To(vm => vm.VersionLabel);

            set.Bind(buttonOK).For("Activated").To(vm => vm.CloseDialogCommand);

            // None of the bindings in the set take effect until Apply runs.
            set.Apply();
        }

        public new AboutView View {
            // Throws InvalidCastException if the loaded view is not an AboutView.
            get { return (AboutView)base.View; }
        }

        public new AboutDialogViewModel ViewModel
        {
            get { return (AboutDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title {
            get {
                return Resources.LABEL_ABOUT;
            }
        }

        [Outlet]
        NSButton buttonOK { get; set; }

        [Outlet]
        NSTextField labelVersion { get; set; }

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
