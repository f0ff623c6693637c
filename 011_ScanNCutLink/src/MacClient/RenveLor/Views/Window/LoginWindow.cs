/*
 * Runs the login window, prefilling it from saved application settings and reporting the result
 * through a modal stop code. WindowDidLoad sets the labels, link buttons and proxy visibility, and
 * installs a delegate whose result starts as LOGIN_FAILED. The Login button checks the input, then
 * tryLogin calls CanvasAccessUtil. A shared in-progress flag stops a second attempt from starting
 * while one is running. On success, the delegate's result becomes LOGIN_SUCCESS and the window
 * closes. The delegate's WillClose stops the application's modal session with the stored code, so
 * closing the window any other way yields 0.
 */
using System;

using AppKit;
using Foundation;

using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Cell;

namespace RenveLor.Plugin.Mac.Views.Windows
{
    using Resources = RenveLor.Resources.Strings.Resources;
    [Register("LoginWindow")]
    public class LoginWindow : NSWindow
    {
        public LoginWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public LoginWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }
    }

    [Register("LoginWindowController")]
    public class LoginWindowController : NSWindowController
    {
        /// <summary>
        /// These are the codes passed to StopModalWithCode: 1 after a successful login, 0
        /// otherwise.
        /// </summary>
        public static readonly int LOGIN_SUCCESS = 1;
        public static readonly int LOGIN_FAILED = 0;

        /// <summary>
        /// Kept in a field so that tryLogin can change loginResult before closing the window.
        /// </summary>
        LoginWindowDelegate loginDelegate;

        public LoginWindowController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public LoginWindowController(NSCoder coder) : base(coder)
        {

        }

        public LoginWindowController() : base("LoginWindow")
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

		public new LoginWindow Window
		{
			get { return (LoginWindow)base.Window; }
		}

		[Outlet]
		NSButton buttoForgotPass { get; set; }

		[Outlet]
		NSButton buttonCreateNew { get; set; }

		[Outlet]
		NSButton buttonForgotID { get; set; }

		[Outlet]
		NSButton buttonLogin { get; set; }

		[Outlet]
		NSButton buttonProxy { get; set; }

		[Outlet]
		NSButton checkBoxLoginSave { get; set; }

		[Outlet]
		NSTextField labelLoginID { get; set; }

		[Outlet]
		NSTextField labelPassword { get; set; }

		[Outlet]
		NSSecureTextField secureTextPassword { get; set; }

		[Outlet]
		NSTextField textLoginID { get; set; }

		public override void WindowDidLoad()
        {
            base.WindowDidLoad();
			Window.Title = Resources.TITLE_LOGIN;

			// Create LoginWindow delegate
			loginDelegate = new LoginWindowDelegate();
			// The result starts as failed, so closing the window with its close button or any
			// other path ends the modal session with 0.
			loginDelegate.loginResult = LOGIN_FAILED;
			Window.Delegate = loginDelegate;

			// Setup labels and links
			labelLoginID.StringValue = Resources.TITLE_CANVAS_LOGIN_ID;
			buttonForgotID.AttributedTitle = CustomLink.GetSmallLinkButtonStyle(Resources.TITLE_FORGOT_ID, NSTextAlignment.Right);
			labelPassword.StringValue = Resources.TITLE_CANVAS_LOGIN_PASS;
			buttoForgotPass.AttributedTitle = CustomLink.GetSmallLinkButtonStyle(Resources.TITLE_FORGOT_PASSWORD, NSTextAlignment.Right);
			checkBoxLoginSave.Title = Resources.TITLE_SAVE_LOGIN_INFO;
			buttonLogin.Title = Resources.TITLE_LOGIN;
			buttonCreateNew.AttributedTitle = CustomLink.GetLinkButtonStyle(Resources.TITLE_CREATE_NEW_ACCOUNT, NSTextAlignment.Right);
            buttonProxy.Title = Resources.TITLE_PROXY_SETTING;

            // The proxy settings button is shown only when CommonUtil.ProxyDisabled is false.
            if(CommonUtil.ProxyDisabled) {
                buttonProxy.Hidden = true;
            } else {
                buttonProxy.Hidden = false;
            }

			// Initialize login setting
			if (!string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.CanvasUser))
			{
				textLoginID.StringValue = ApplicationSettingManager.Instance.Setting.CanvasUser;
			}
			checkBoxLoginSave.State = ApplicationSettingManager.Instance.Setting.SaveAuthInfo ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		/// <summary>
		/// The method is async void, so a click handler can start it without waiting. Its outcome
		/// is seen only through the window closing or staying open.
		/// </summary>
		async void tryLogin()
        {
			// If another login is already running, this call returns at once, so repeated clicks
			// do not start parallel requests.
			if (CanvasAccessUtil.IsLoginingIn)
			{
				return;
			}

			CanvasAccessUtil.IsLoginingIn = true;
			// The checkbox state is passed along so the login call can decide whether to keep the
			// credentials.
			bool success = await CanvasAccessUtil.LoginWithIdAndPassword(textLoginID.StringValue, secureTextPassword.StringValue, checkBoxLoginSave.State == NSCellStateValue.On);
			CanvasAccessUtil.IsLoginingIn = false;

			// On failure, nothing here changes and the window stays open for another try.
			if(success)
			{
				// Close login window
				loginDelegate.loginResult = LOGIN_SUCCESS;
				// Trigger window close notification
				Close();
			}
		}

		#region Event Handler

		[Action("OnClickCanvas:")]
		void OnClickCanvas(NSObject sender)
		{
            LoginUtil.ShowCanvasOnWeb();
		}

		[Action("OnClickCreateNew:")]
		void OnClickCreateNew(NSObject sender)
		{
            LoginUtil.ShowCreateAccount();
		}

		[Action("OnClickForgotID:")]
        void OnClickForgotID(NSObject sender)
		{
            LoginUtil.ShowForgotId();
		}

		[Action("OnClickForgotPass:")]
        void OnClickForgotPass(NSObject sender)
		{
            LoginUtil.ShowForgotPassword();
		}

		[Action("OnClickLogin:")]
        void OnClickLoginAsync(NSObject sender)
        {
            // Input that LoginUtil.CheckInput rejects never reaches tryLogin, so no request is
            // made.
            if(!LoginUtil.CheckInput(textLoginID.StringValue, secureTextPassword.StringValue)) {
                return;
            }

            tryLogin();
		}

        [Action("OnClickProxy:")]
        void OnClickProxy(NSObject sender)
        {
            LoginUtil.ShowProxyDialog();
        }

        [Action("OnClickTerm:")]
        void OnClickTerm(NSObject sender)
        {
            LoginUtil.ShowTermsOfService();
        }
        #endregion

		void ReleaseDesignerOutlets()
		{
			if (buttoForgotPass != null)
			{
				buttoForgotPass.Dispose();
				buttoForgotPass = null;
			}
			if (buttonCreateNew != null)
			{
				buttonCreateNew.Dispose();
				buttonCreateNew = null;
			}
			if (buttonForgotID != null)
			{
				buttonForgotID.Dispose();
				buttonForgotID = null;
			}
			if (buttonLogin != null)
			{
				buttonLogin.Dispose();
				buttonLogin = null;
			}
			if (buttonProxy != null)
			{
				buttonProxy.Dispose();
				buttonProxy = null;
			}
			if (checkBoxLoginSave != null)
			{
				checkBoxLoginSave.Dispose();
				checkBoxLoginSave = null;
			}
			if (labelLoginID != null)
			{
				labelLoginID.Dispose();
				labelLoginID = null;
			}
			if (labelPassword != null)
			{
				labelPassword.Dispose();
				labelPassword = null;
			}
			if (secureTextPassword != null)
			{
				secureTextPassword.Dispose();
				secureTextPassword = null;
			}
			if (textLoginID != null)
			{
				textLoginID.Dispose();
				textLoginID = null;
			}
		}

		class LoginWindowDelegate : NSWindowDelegate
		{
			public int loginResult { get; set; }

			/// <summary>
			/// The window's close is turned into the end of the modal session, returning whichever
			/// code loginResult holds at that moment.
			/// </summary>
			public override void WillClose(NSNotification notification)
			{
				NSApplication.SharedApplication.StopModalWithCode(loginResult);
			}
		}
	}
}
