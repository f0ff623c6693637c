using Foundation;

namespace RenveLor.Mac.Views
{
	partial class PropertyContentViewController
	{
		[Outlet]
		AppKit.NSCollectionView collectionHorizontalAlign { get; set; }

		[Outlet]
		AppKit.NSCollectionView collectionPathDirection { get; set; }

		[Outlet]
		AppKit.NSCollectionView collectionVerticalAlign { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownCharaSpacing { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownLineWidth { get; set; }

		[Outlet]
		RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownPierceSpacing { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonFont { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonLineAttribute { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonLineDashPattern { get; set; }

		[Outlet]
		AppKit.NSPopUpButton popupButtonStyle { get; set; }

		[Action ("fontSelected:")]
		partial void fontSelected (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (collectionPathDirection != null) {
				collectionPathDirection.Dispose ();
				collectionPathDirection = null;
			}

			if (collectionVerticalAlign != null) {
				collectionVerticalAlign.Dispose ();
				collectionVerticalAlign = null;
			}

			if (collectionHorizontalAlign != null) {
				collectionHorizontalAlign.Dispose ();
				collectionHorizontalAlign = null;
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

			if (popupButtonFont != null) {
				popupButtonFont.Dispose ();
				popupButtonFont = null;
			}

			if (popupButtonLineAttribute != null) {
				popupButtonLineAttribute.Dispose ();
				popupButtonLineAttribute = null;
			}

			if (popupButtonLineDashPattern != null) {
				popupButtonLineDashPattern.Dispose ();
				popupButtonLineDashPattern = null;
			}

			if (popupButtonStyle != null) {
				popupButtonStyle.Dispose ();
				popupButtonStyle = null;
			}
		}
	}
}
