/*
 * Copies a loaded file-header section into read-only properties. Byte-array name fields are
 * converted to strings through FcmUtils.BytesToString. The thumbnail block counts are narrowed to
 * ushort. The thumbnail bytes are exposed as a read-only collection that is never null.
 */
using static Fcmcore.LoadFcmData;
using System.Collections.ObjectModel;

namespace ScanCanvas.Fcm {
	public class FcmFileHeader {
		public string FormatId { get; }
		public string FileVersion { get; }
		public uint ContentsId { get; }
		public string ShortName { get; }
		public string DesignName { get; }
		public string Author { get; }
		public string Copyright { get; }

		/// <summary>
		/// Holds two entries: index 0 is the block count across and index 1 the block count down,
		/// exposed through ThumbnailBlockCountW and ThumbnailBlockCountH.
		/// </summary>
		ushort[] thumbnailBlockCount = new ushort[2];
		public ushort ThumbnailBlockCountW => thumbnailBlockCount[0];
		public ushort ThumbnailBlockCountH => thumbnailBlockCount[1];
		public uint ThumbnailByteCount { get; }
		public ReadOnlyCollection<byte> ThumbnailImage { get; }

		public string MachineId { get; }
		public ushort MachineVersion { get; }
		public uint FileType { get; }

		public FcmFileHeader(FileHeaderSection fileHeader) {
			FormatId = fileHeader.FormatIdentifier;
			FileVersion = fileHeader.FileVersion;
			ContentsId = fileHeader.ContentId;
			ShortName = FcmUtils.BytesToString(fileHeader.ShortName);
			DesignName = FcmUtils.BytesToString(fileHeader.LongName);
			Author = FcmUtils.BytesToString(fileHeader.AutherName);
			Copyright = FcmUtils.BytesToString(fileHeader.Copyright);

			// The ushort casts keep only the low 16 bits, so a count above 65535 would wrap.
			thumbnailBlockCount[0] = (ushort)fileHeader.ThumbnailBlockSizeWidth;
			thumbnailBlockCount[1] = (ushort)fileHeader.ThumbnailBlockSizeHeight;
			// A null or empty source gives an empty collection, so callers can read Count without
			// a null check.
			if (fileHeader.ThumbnailBytes == null || fileHeader.ThumbnailBytes.Length == 0) {
				ThumbnailImage = new ReadOnlyCollection<byte>(new byte[0]);
			} else {
				// ReadOnlyCollection wraps the source array without copying it, so later writes to
				// that array show through here.
				ThumbnailImage = new ReadOnlyCollection<byte>(fileHeader.ThumbnailBytes);
			}
			MachineId = fileHeader.StorageMachineModelId;
			MachineVersion = (ushort)fileHeader.SaveMachineVer;
			FileType = fileHeader.FileType;
		}
	}
}
