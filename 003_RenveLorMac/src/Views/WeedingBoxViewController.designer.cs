using Foundation;

namespace RenveLor.Mac.Views
{
	[Register ("WeedingBoxViewController")]
	partial class WeedingBoxViewController
	{
		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton buttonOK { get; set; }

		[Outlet]
		AppKit.NSButton checkBoxConsideringGroup { get; set; }

		[Outlet]
		AppKit.NSButton checkBoxWeedingAspect { get; set; }

		[Outlet]
		AppKit.NSImageView imageIcon { get; set; }

		[Outlet]
		AppKit.NSTextField labelConsiderGroup { get; set; }

		[Outlet]
		AppKit.NSTextField labelObjectSpace { get; set; }

		[Outlet]
		AppKit.NSTextField labelWeedingHeight { get; set; }

		[Outlet]
		AppKit.NSTextField labelWeedingSpace { get; set; }

		[Outlet]
		AppKit.NSTextField labelWeedingStyle { get; set; }

		[Outlet]
		AppKit.NSTextField labelWeedingWidth { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownHeight { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownObjectSpacing { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownSpacing { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownWidth { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonWeedingStyle { get; set; }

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

			if (checkBoxConsideringGroup != null) {
				checkBoxConsideringGroup.Dispose ();
				checkBoxConsideringGroup = null;
			}

			if (checkBoxWeedingAspect != null) {
				checkBoxWeedingAspect.Dispose ();
				checkBoxWeedingAspect = null;
			}

			if (imageIcon != null) {
				imageIcon.Dispose ();
				imageIcon = null;
			}

			if (labelConsiderGroup != null) {
				labelConsiderGroup.Dispose ();
				labelConsiderGroup = null;
			}

			if (labelObjectSpace != null) {
				labelObjectSpace.Dispose ();
				labelObjectSpace = null;
			}

			if (labelWeedingHeight != null) {
				labelWeedingHeight.Dispose ();
				labelWeedingHeight = null;
			}

			if (labelWeedingSpace != null) {
				labelWeedingSpace.Dispose ();
				labelWeedingSpace = null;
			}

			if (labelWeedingStyle != null) {
				labelWeedingStyle.Dispose ();
				labelWeedingStyle = null;
			}

			if (labelWeedingWidth != null) {
				labelWeedingWidth.Dispose ();
				labelWeedingWidth = null;
			}

			if (numericUpDownHeight != null) {
				numericUpDownHeight.Dispose ();
				numericUpDownHeight = null;
			}

			if (numericUpDownObjectSpacing != null) {
				numericUpDownObjectSpacing.Dispose ();
				numericUpDownObjectSpacing = null;
			}

			if (numericUpDownSpacing != null) {
				numericUpDownSpacing.Dispose ();
				numericUpDownSpacing = null;
			}

			if (numericUpDownWidth != null) {
				numericUpDownWidth.Dispose ();
				numericUpDownWidth = null;
			}

			if (popupButtonWeedingStyle != null) {
				popupButtonWeedingStyle.Dispose ();
				popupButtonWeedingStyle = null;
			}
		}
	}
}
