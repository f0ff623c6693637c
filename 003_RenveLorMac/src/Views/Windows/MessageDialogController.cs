/*
 * Builds a message dialog from a MessageData: icon, title, message, optional scrollable detail
 * text, optional link and a row of buttons. The constructors set the fields, and WindowDidLoad,
 * which runs after the outlets are connected, fills the views from them. Each button runs its
 * action and then closes the dialog, and the positive one answers Return. The link is shown only
 * when a link title is given; it records an analytics event and opens its URL in the default
 * handler.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using RenveLor.Core.Services;
using AppKit;
using CG = CoreGraphics;
using RenveLor.Mac.Views.Cell;

namespace RenveLor.Mac.Views.Windows
{
	[Register("MessageDialogController")]
	public partial class MessageDialogController : NSWindowController
	{
		/// <summary>
		/// The properties below all read from this, so it must be set before the window loads; only
		/// the two MessageData constructors set it.
		/// </summary>
		MessageData MessageData;

		string Title { get { return MessageData.Title; } }
		string Message { get { return MessageData.Message; } }
		List<MessageDialogButton> ButtonList { get { return MessageData.ButtonList; } }
		string Image { get { return MessageData.Image; } }

		string windowTitle;
		/// <summary>
		/// Empty by default, which hides the link row in setLinkButton.
		/// </summary>
		string linkTitle = "";
		string linkURL;

		const int buttonMinWidth = 100;

		public MessageDialogController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MessageDialogController(NSCoder coder) : base(coder)
		{
		}

		public MessageDialogController() : base("MessageDialog")
		{
		}

		public MessageDialogController(MessageData messageData) : this()
		{
			this.MessageData = messageData;
			this.windowTitle = messageData.Title;
		}

		public MessageDialogController(MessageData messageData, string windowTitle, string linkTitle, string linkURL) : this()
		{
			this.MessageData = messageData;
			this.windowTitle = windowTitle;
			this.linkTitle = linkTitle;
			this.linkURL = linkURL;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		public new MessageDialog Window
		{
			get { return (MessageDialog)base.Window; }
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();

			setLinkButton();
			setDetailMessage();

			Window.Title = windowTitle;
			imageIcon.Image = NSImage.ImageNamed(Image);
			textTitle.StringValue = Title;
			textMessage.StringValue = Message;

			// Buttons are reversed before placing, so for a list of OK then Cancel the row shows
			// Cancel then OK.
			stackViewFooter.SetViews(ButtonList
				.Select(createButton)
				.Reverse()
				.ToArray(),
				NSStackViewGravity.Center);
		}

		private NSButton createButton(MessageDialogButton buttonInfo)
		{
			var button = new NSButton()
			{
				Title = buttonInfo.Title
			};

			button.Activated += (a, b) =>
			{
				buttonInfo.PressedAction?.Invoke();
				this.Close();
			};

			button.SetButtonType(NSButtonType.MomentaryPushIn);
			button.BezelStyle = NSBezelStyle.Rounded;
			button.KeyEquivalent = buttonInfo.IsPositiveButton() ? "\r" : "";
			// Minimum width of 100 points; longer titles can widen the button.
			button.AddConstraint(NSLayoutConstraint.Create(button, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1, buttonMinWidth));

			return button;
		}

		private void setLinkButton()
		{
			if (!string.IsNullOrEmpty(linkTitle))
			{
				stackButton.Hidden = false;
				buttonLink.Activated += (a, b) =>
				{
					var gaService = Core.CDI.Resolve<IGoogleAnalyticsService>();
					gaService.TrackEvent(
						GoogleAnalyticsConsts.GACategory_PC_Main,
						GoogleAnalyticsConsts.GAAction_ViewPortalSite1,
						"",
						1);
					NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(linkURL));
				};
				buttonLink.AttributedTitle = CustomLink.GetLinkButtonStyle(linkTitle);
			}
			else
			{
				stackButton.Hidden = true;
			}
		}

		private void setDetailMessage()
		{
			const float maxScrollTextHeight = 140;
			if (!string.IsNullOrEmpty(this.MessageData.DetailMessage))
			{
				scrollText.Hidden = false;
				textDetailMessage.Value = this.MessageData.DetailMessage;
				textDetailMessage.LayoutManager.EnsureLayoutForTextContainer(textDetailMessage.TextContainer);
				// The height follows the laid-out text plus 2, capped at 140: text using 60 points
				// gives 62, and text using 300 gives 140 and scrolls.
				scrollTextHeight.Constant = Math.Min(maxScrollTextHeight, (float)textDetailMessage.LayoutManager.GetUsedRectForTextContainer(textDetailMessage.TextContainer).Height + 2);
			}
			else
			{
				scrollText.Hidden = true;
			}
		}
	}
}
