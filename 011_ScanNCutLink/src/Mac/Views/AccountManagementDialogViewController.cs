/*
 * Reuses WebViewDialogViewController for the account management dialog. It only narrows ViewModel
 * to AccountManagementDialogViewModel and exposes IsHiddenCloseButton to Objective-C. No
 * constructors are declared here, so the implicit one chains to the base parameterless
 * constructor, which loads the WebViewDialogView nib.
 */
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
using WebKit;
using System.Web;
using RenveLor.Core.DataControllers;

namespace RenveLor.Mac.Views
{
    [Register("AccountManagementDialogViewController")]
	public class AccountManagementDialogViewController : WebViewDialogViewController
	{
		#region Constructors

		#endregion

		#region Life Cycle
		#endregion

		#region Initialization
		#endregion

		public new AccountManagementDialogViewModel ViewModel
		{
			get { return (AccountManagementDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

        /// <summary>
        /// Exported under this selector so Objective-C can read it; the value is always false.
        /// </summary>
        [Export("IsHiddenCloseButton")]
        public bool IsHiddenCloseButton
        {
            get { return false; }
        }

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
