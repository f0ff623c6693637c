/*
 * Thumbnail builder with a settable Manager. FCM and tiling results are byte arrays, and the FCMX
 * result is a string.
 */
using System.Collections.Generic;

namespace ScanCanvas.Fcmx
{
	public interface IThumbnailCreator
	{
		IManager Manager { get; set; }
		byte[] CreateFCMThumbnail();
		byte[] CreateTilingThumbnail(IEnumerable<IFreeForm> excludes);
		string CreateFCMXThumbnail(ThumbnailSetting setting);
	}
}
