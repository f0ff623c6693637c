using Foundation;
using System.CodeDom.Compiler;

namespace RenveLor.Mac.Views
{
	[Register ("TilingSettingDialogViewController")]
	partial class TilingSettingDialogViewController
	{
		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton buttonOK { get; set; }

		[Outlet]
		AppKit.NSCollectionView collectionViewMatPreviewer { get; set; }

		[Outlet]
		AppKit.NSImageView imageViewThumbnail { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numbericUpDownOverlap { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numberUpDownSpacing { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonTilingsize { get; set; }

		[Outlet]
		AppKit.NSTextField textFieldFileName { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}

			if (buttonOK != null) {
				buttonOK.Dispose ();
				buttonOK = null;
			}

			if (collectionViewMatPreviewer != null) {
				collectionViewMatPreviewer.Dispose ();
				collectionViewMatPreviewer = null;
			}

			if (imageViewThumbnail != null) {
				imageViewThumbnail.Dispose ();
				imageViewThumbnail = null;
			}

			if (numbericUpDownOverlap != null) {
				numbericUpDownOverlap.Dispose ();
				numbericUpDownOverlap = null;
			}

			if (numberUpDownSpacing != null) {
				numberUpDownSpacing.Dispose ();
				numberUpDownSpacing = null;
			}

			if (popupButtonTilingsize != null) {
				popupButtonTilingsize.Dispose ();
				popupButtonTilingsize = null;
			}

			if (textFieldFileName != null) {
				textFieldFileName.Dispose ();
				textFieldFileName = null;
			}
		}
	}
}
