using System.CodeDom.Compiler;

namespace RenveLor.Mac.Views
{
	[global::Foundation.Register ("ToolBarViewController")]
	partial class ToolBarViewController
	{
		[global::Foundation.Outlet]
		AppKit.NSButton checkBoxHideControlPoints { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton checkBoxSymmetry { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton ConvertToShapeButton { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton ExportButton { get; set; }

		[global::Foundation.Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownCharaSpacing { get; set; }

		[global::Foundation.Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownLineWidth { get; set; }

		[global::Foundation.Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownPierceSpacing { get; set; }

		[global::Foundation.Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownZoom { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSPopUpButton popupButtonFont { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSPopUpButton popupButtonHorizontalAlign { get; set; }

		[global::Foundation.Outlet]
		RenveLor.Mac.Views.CustomControl.AutoWidthPopupButton popupButtonLineAttribute { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSPopUpButton popupButtonLineDashPattern { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSPopUpButton popupButtonPathDirection { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSPopUpButton popupButtonStoneSize { get; set; }

		[global::Foundation.Outlet]
		RenveLor.Mac.Views.CustomControl.AutoWidthPopupButton popupButtonStyle { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSPopUpButton popupButtonVerticalAlign { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton radioButtonCloseOutline { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton radioButtonCurveLine { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton radioButtonOpenOutline { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton radioButtonStarightLine { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton RedoButton { get; set; }

		[global::Foundation.Outlet]
		AppKit.NSButton UndoButton { get; set; }

		[global::Foundation.Action ("fontSelected:")]
		partial void fontSelected (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (checkBoxHideControlPoints != null) {
				checkBoxHideControlPoints.Dispose ();
				checkBoxHideControlPoints = null;
			}

			if (checkBoxSymmetry != null) {
				checkBoxSymmetry.Dispose ();
				checkBoxSymmetry = null;
			}

			if (ConvertToShapeButton != null) {
				ConvertToShapeButton.Dispose ();
				ConvertToShapeButton = null;
			}

			if (ExportButton != null) {
				ExportButton.Dispose ();
				ExportButton = null;
			}

			if (numericUpDownCharaSpacing != null) {
				numericUpDownCharaSpacing.Dispose ();
				numericUpDownCharaSpacing = null;
			}

			if (numericUpDownLineWidth != null) {
				numericUpDownLineWidth.Dispose ();
				numericUpDownLineWidth = null;
			}

			if (numericUpDownPierceSpacing != null) {
				numericUpDownPierceSpacing.Dispose ();
				numericUpDownPierceSpacing = null;
			}

			if (numericUpDownZoom != null) {
				numericUpDownZoom.Dispose ();
				numericUpDownZoom = null;
			}

			if (popupButtonFont != null) {
				popupButtonFont.Dispose ();
				popupButtonFont = null;
			}

			if (popupButtonHorizontalAlign != null) {
				popupButtonHorizontalAlign.Dispose ();
				popupButtonHorizontalAlign = null;
			}

			if (popupButtonLineAttribute != null) {
				popupButtonLineAttribute.Dispose ();
				popupButtonLineAttribute = null;
			}

			if (popupButtonLineDashPattern != null) {
				popupButtonLineDashPattern.Dispose ();
				popupButtonLineDashPattern = null;
			}

			if (popupButtonPathDirection != null) {
				popupButtonPathDirection.Dispose ();
				popupButtonPathDirection = null;
			}

			if (popupButtonStoneSize != null) {
				popupButtonStoneSize.Dispose ();
				popupButtonStoneSize = null;
			}

			if (popupButtonStyle != null) {
				popupButtonStyle.Dispose ();
				popupButtonStyle = null;
			}

			if (popupButtonVerticalAlign != null) {
				popupButtonVerticalAlign.Dispose ();
				popupButtonVerticalAlign = null;
			}

			if (radioButtonCloseOutline != null) {
				radioButtonCloseOutline.Dispose ();
				radioButtonCloseOutline = null;
			}

			if (radioButtonCurveLine != null) {
				radioButtonCurveLine.Dispose ();
				radioButtonCurveLine = null;
			}

			if (radioButtonOpenOutline != null) {
				radioButtonOpenOutline.Dispose ();
				radioButtonOpenOutline = null;
			}

			if (radioButtonStarightLine != null) {
				radioButtonStarightLine.Dispose ();
				radioButtonStarightLine = null;
			}

			if (RedoButton != null) {
				RedoButton.Dispose ();
				RedoButton = null;
			}

			if (UndoButton != null) {
				UndoButton.Dispose ();
				UndoButton = null;
			}
		}
	}
}
