using Foundation;

namespace RenveLor.Mac.Views.Windows
{
	partial class MessageDialogController
	{
		[Outlet]
		RenveLor.Mac.Views.Cell.CustomLink buttonLink { get; set; }

		[Outlet]
		AppKit.NSImageView imageIcon { get; set; }

		[Outlet]
		AppKit.NSScrollView scrollText { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint scrollTextHeight { get; set; }

		[Outlet]
		AppKit.NSStackView stackButton { get; set; }

		[Outlet]
		AppKit.NSStackView stackViewFooter { get; set; }

		[Outlet]
		AppKit.NSTextView textDetailMessage { get; set; }

		[Outlet]
		AppKit.NSTextField textMessage { get; set; }

		[Outlet]
		AppKit.NSTextField textTitle { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (buttonLink != null)
			{
				buttonLink.Dispose();
				buttonLink = null;
			}

			if (imageIcon != null)
			{
				imageIcon.Dispose();
				imageIcon = null;
			}

			if (scrollText != null)
			{
				scrollText.Dispose();
				scrollText = null;
			}

			if (stackButton != null)
			{
				stackButton.Dispose();
				stackButton = null;
			}

			if (stackViewFooter != null)
			{
				stackViewFooter.Dispose();
				stackViewFooter = null;
			}

			if (textDetailMessage != null)
			{
				textDetailMessage.Dispose();
				textDetailMessage = null;
			}

			if (textMessage != null)
			{
				textMessage.Dispose();
				textMessage = null;
			}

			if (textTitle != null)
			{
				textTitle.Dispose();
				textTitle = null;
			}

			if (scrollTextHeight != null)
			{
				scrollTextHeight.Dispose();
				scrollTextHeight = null;
			}
		}
	}
}
