using Foundation;
using System.CodeDom.Compiler;

namespace RenveLor.Mac.Views
{
	[Register ("DxfSettingViewController")]
	partial class DxfSettingViewController
	{
		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton buttonOK { get; set; }

		[Outlet]
		AppKit.NSTextField labelScale { get; set; }

		[Outlet]
		AppKit.NSTextField labelUnit { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownDenom { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownNumer { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonUnit { get; set; }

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

			if (labelScale != null) {
				labelScale.Dispose ();
				labelScale = null;
			}

			if (labelUnit != null) {
				labelUnit.Dispose ();
				labelUnit = null;
			}

			if (numericUpDownDenom != null) {
				numericUpDownDenom.Dispose ();
				numericUpDownDenom = null;
			}

			if (numericUpDownNumer != null) {
				numericUpDownNumer.Dispose ();
				numericUpDownNumer = null;
			}

			if (popupButtonUnit != null) {
				popupButtonUnit.Dispose ();
				popupButtonUnit = null;
			}
		}
	}
}
