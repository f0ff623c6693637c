/*
 * Drives the logout confirmation dialog. InitializeViews fills the static labels and wires the two
 * buttons to the view model's ButtonSelectedCommand. SetBindings keeps the user name label in step
 * with the view model. The typed View and ViewModel properties cast the base members to this
 * dialog's types. Button titles and commands both come from CommonButtonList, where entry 0
 * belongs to the logout button and entry 1 to cancel, so the list must hold at least two entries
 * before InitializeViews runs.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using TORMENEX.Core.DisplayObject;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Views
{
    [Foundation.Register ("AuthenticationInformationViewController")]
    public class AuthenticationInformationViewController : ViewControllerBase
    {
        #region Constructors

        public AuthenticationInformationViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public AuthenticationInformationViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        /// <summary>
        /// Loads the interface from the nib named AuthenticationInformationView in the main bundle.
        /// </summary>
        public AuthenticationInformationViewController () : base ("AuthenticationInformationView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion

        protected override void InitializeViews ()
        {
            labelIDTitle.StringValue = global::RenveLor.Resources.Strings.Resources.TITLE_CANVAS_LOGIN_ID;
            labelWarning.StringValue = global::RenveLor.Resources.Strings.Resources.LABEL_WARNING_LOGOUT;
            // The titles come from the view model rather than from resources, so each button's
            // text matches the entry it later sends to the command.
            buttonLogout.Title = ViewModel.CommonButtonList [0].BaseDialogButtonTitle;
            buttonCancel.Title = ViewModel.CommonButtonList [1].BaseDialogButtonTitle;

            // Both buttons call the same command, each passing its own CommonButtonList entry,
            // which tells the view model which choice was made.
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
            // Only the user name label is bound; Apply activates the binding.
            set.Bind (labelID).For (v => v.StringValue).To (vm => vm.CanvasUserName);
            set.Apply ();
        }

        /// <summary>
        /// Hides the base View with a cast, which throws if the loaded view is not an
        /// AuthenticationInformationView.
        /// </summary>
        public new AuthenticationInformationView View {
            get {
                return (AuthenticationInformationView)base.View;
            }
        }

        public new AuthenticationInformationViewModel ViewModel {
            get { return (AuthenticationInformationViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title {
            get {
                return global::RenveLor.Resources.Strings.Resources.TITLE_LOGOUT;
            }
        }

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonLogout { get; set; }

        [Outlet]
        NSTextField labelID { get; set; }

        [Outlet]
        NSTextField labelIDTitle { get; set; }

        [Outlet]
        NSTextField labelWarning { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and then clears it, so a repeated call skips
        /// everything already released.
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
