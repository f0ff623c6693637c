/*
 * Modal proxy settings window bound through key-value coding: its labels come from localized
 * resources, and the address, port, user and password fields are two-way properties. WindowDidLoad
 * loads the saved setting, decrypting the password with the user name, and installs a delegate
 * that ends the modal session with its result when the window closes. OK validates manual entries,
 * records an analytics event, saves the setting with the password re-encrypted and applies it to
 * the HTTP client before closing with OK; Cancel only closes, leaving the result Cancel.
 */
using System;
using Foundation;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using Strings = RenveLor.Resources.Strings.Resources;
using AppKit;
using SkiaSharp;

namespace RenveLor.Mac.Views.Windows
{
	[Register("ProxySettingWindowController")]
	public class ProxySettingWindowController : NSWindowController
	{
		/// <summary>
		/// Created in WindowDidLoad; OnClickOK does nothing while it is null.
		/// </summary>
		ProxySettingWindowDelegate windowDelegate;
		IProtectedDataService protectService;

		// View bind variables
		bool isManualProxy;
		string textFieldAddress;
		string textFieldPort;
		string textFieldUser;
		string secureTextFieldPassword;

		public ProxySettingWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ProxySettingWindowController(NSCoder coder) : base(coder)
		{
		}

		public ProxySettingWindowController() : base("ProxySettingWindow")
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		public new ProxySettingWindow Window
		{
			get { return (ProxySettingWindow)base.Window; }
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			protectService = Core.CDI.Resolve<IProtectedDataService>();
			windowDelegate = new ProxySettingWindowDelegate();
			Window.Delegate = windowDelegate;

			IsManualProxy = ProxySettingManager.Instance.Setting.ProxyType == ProxyMode.Manual;
			TextFieldAddress = ProxySettingManager.Instance.Setting.ProxyAddress;
			TextFieldPort = ProxySettingManager.Instance.Setting.ProxyPort.ToString();
			TextFieldUser = ProxySettingManager.Instance.Setting.ProxyUser;
			// The user name is an extra input to decryption, and OnClickOK encrypts with the
			// current user field in the same way.
			SecureTextFieldPassword = protectService.GetDecryptedString(ProtectedDataType.ProxyPassword, ProxySettingManager.Instance.Setting.ProxyPassword, TextFieldUser);
		}
		[Export("LabelManualProxy")] public string LabelManualProxy { get { return Strings.LABEL_PROXY_MANUAL_PROXY; } }
		[Export("IsManualProxy")] public bool IsManualProxy
		{
			get
			{
				return isManualProxy;
			}
			set
			{
				// TextColor depends on IsManualProxy, so its notifications wrap this one and bound
				// labels switch between black and gray.
				WillChangeValue("TextColor");
				WillChangeValue("IsManualProxy");
				isManualProxy = value;
				DidChangeValue("IsManualProxy");
				DidChangeValue("TextColor");
			}
		}
		[Export("ButtonOK")] public string ButtonOK { get { return Strings.BUTTON_TITLE_OK; } }
		[Export("ButtonCancel")] public string ButtonCancel { get { return Strings.BUTTON_TITLE_CANCEL; } }
		[Export("LabelAddress")] public string LabelAddress { get { return Strings.LABEL_PROXY_ADDRESS; } }
		[Export("LabelPort")] public string LabelPort { get { return Strings.LABEL_PROXY_PORT; } }
		[Export("LabelUser")] public string LabelUser { get { return Strings.LABEL_PROXY_USER; } }
		[Export("LabelPassword")] public string LabelPassword { get { return Strings.LABEL_PROXY_PASSWORD; } }
		[Export("WindowTitle")] public string WindowTitle { get { return Strings.TITLE_PROXY_SETTING; } }
		[Export("TextFieldAddress")] public string TextFieldAddress
		{
			get
			{
				return textFieldAddress;
			}
			set
			{
				WillChangeValue("TextFieldAddress");
				this.textFieldAddress = value;
				DidChangeValue("TextFieldAddress");
			}
		}

		[Export("TextFieldPort")] public string TextFieldPort
		{
			get
			{
				return textFieldPort;
			}
			set
			{
				WillChangeValue("TextFieldPort");
				this.textFieldPort = value;
				DidChangeValue("TextFieldPort");
			}
		}

		[Export("TextFieldUser")] public string TextFieldUser
		{
			get
			{
				return textFieldUser;
			}
			set
			{
				WillChangeValue("TextFieldUser");
				this.textFieldUser = value;
				DidChangeValue("TextFieldUser");
			}
		}

		[Export("SecureTextFieldPassword")]
		public string SecureTextFieldPassword
		{
			get
			{
                return secureTextFieldPassword;
            }
			set
			{
				WillChangeValue("SecureTextFieldPassword");
                // Null is stored as an empty string, so OnClickOK encrypts a string rather than
                // null once this setter has run.
                this.secureTextFieldPassword = (value == null ? "" : value);
                DidChangeValue("SecureTextFieldPassword");
            }
		}

		[Export("TextColor")] public NSColor TextColor { get { return IsManualProxy ? NSColor.Black : NSColor.Gray; } }

		[Export("OnClickCancel")]
		public void OnClickCancel()
		{
			Close();
		}

		[Export("OnClickOK")]
		public void OnClickOK()
		{
			if (this.windowDelegate == null) return;

			var gaService = Core.CDI.Resolve<IGoogleAnalyticsService>();

			// 入力チェック
			if (isManualProxy)
			{
				if (string.IsNullOrEmpty(TextFieldAddress) || string.IsNullOrEmpty(TextFieldPort))
				{
					Core.CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.PC_INVALID_NETWORK_SETTING, GoogleAnalyticsConsts.GACategory_PC_Proxy);
					return;
				}
			}

			// Parsing runs even without a manual proxy; a failed parse leaves port 0, which is
			// then saved with the no-proxy mode.
			var port = 0;
			var portParseResult = int.TryParse(TextFieldPort, out port);
			if (isManualProxy)
			{
				// Accepts 0 through 65535 inclusive: "8080" passes, while "70000" and "abc" show
				// the port error and keep the window open.
				if (port < 0 || 65535 < port || portParseResult == false)
				{
					Core.CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.PC_INVALID_NETWORK_SETTING_PORT, GoogleAnalyticsConsts.GACategory_PC_Proxy);
					return;
				}
			}

			var proxyType = IsManualProxy ? ProxyMode.Manual : ProxyMode.Noproxy;

			gaService.TrackEvent(
				GoogleAnalyticsConsts.GAAction_ProxySetting,
				GoogleAnalyticsConsts.GAAction_Proxy,
				proxyType.GetProxyKind(),
				1);

			ProxySettingManager.Instance.SetSetting(
				proxyType,
				TextFieldAddress,
				port,
				TextFieldUser,
				 protectService.GetEncryptedString(ProtectedDataType.ProxyPassword, secureTextFieldPassword, textFieldUser));
			ProxySettingManager.Instance.SaveSettingAsync();

			// The client gets the plain password from the field, while the saved setting above
			// holds only the encrypted form.
			HttpClientService.Instance.SetProxyInformation(new ProxyInformation
			{
				Mode = proxyType,
				Address = TextFieldAddress,
				Port = port,
				User = TextFieldUser,
				Password = SecureTextFieldPassword
			});

			// Set before Close so that the delegate's WillClose passes OK to StopModalWithCode.
			windowDelegate.ModalResult = NSModalResponse.OK;
			Close();
		}
	}

	/// <summary>
	/// The result defaults to Cancel, so closing by any path other than OnClickOK, including the
	/// title bar, stops the modal session with Cancel.
	/// </summary>
	internal class ProxySettingWindowDelegate : NSWindowDelegate
	{
		public NSModalResponse ModalResult { get; set; }
		public ProxySettingWindowDelegate()
		{
			ModalResult = NSModalResponse.Cancel;
		}

		public override void WillClose(NSNotification notification)
		{
			// StopModalWithCode ends the application's current modal loop, so this relies on the
			// window having been run modally.
			NSApplication.SharedApplication.StopModalWithCode((nint)(int)ModalResult);
		}
	}
}
