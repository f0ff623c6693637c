/*
 * Collection view item that shows one tile's file name, a warning icon and a thumbnail, filled by
 * SetTileContent from a TilingFCMDisplayObject. The two image views and the label are outlets
 * wired from the interface file, and ReleaseDesignerOutlets disposes of each one and clears it.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Mac.Views.Cell
{
	[Register ("TilingSettingCollectionItemView")]
	public class TilingSettingCollectionItemView : NSCollectionViewItem
	{
		public TilingSettingCollectionItemView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public TilingSettingCollectionItemView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		#region public Method

		public void SetTileContent(TilingFCMDisplayObject tile)
		{
			labelFileName.StringValue = tile.FileName;
			imageWarning.Hidden = !tile.HasWarning;
			// When the thumbnail string is null or empty, the image view is left unchanged.
			if (!string.IsNullOrEmpty (tile.ThumbnailImage)) {
				// The thumbnail is Base64 text; characters outside the Base64 alphabet are skipped
				// during decoding.
				var image = new NSImage (new NSData (tile.ThumbnailImage, NSDataBase64DecodingOptions.IgnoreUnknownCharacters));
				imageThumbnail.Image = image;
			}
		}

		#endregion

		#region Outlets

		[Outlet]
		NSImageView imageThumbnail { get; set; }

		[Outlet]
		NSImageView imageWarning { get; set; }

		[Outlet]
		NSTextField labelFileName { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (imageThumbnail != null) {
				imageThumbnail.Dispose ();
				imageThumbnail = null;
			}

			if (imageWarning != null) {
				imageWarning.Dispose ();
				imageWarning = null;
			}

			if (labelFileName != null) {
				labelFileName.Dispose ();
				labelFileName = null;
			}
		}

		#endregion
	}
}
