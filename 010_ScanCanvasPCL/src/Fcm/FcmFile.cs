/*
 * Turns raw file bytes into an FcmFile by passing them to FcmData.FromFCM. If no file header comes
 * back, the instance is returned with IsReadError set and with FileHeader and CutData left null.
 * Otherwise both wrappers are built from the loaded sections.
 */
using FCM.Core;

namespace ScanCanvas.Fcm {
	public class FcmFile {
		public FcmFileHeader FileHeader { get; private set; }
		public FcmCutData CutData { get; private set; }

		public static FcmFile Create(byte[] data) {
			FcmFile fcm = new FcmFile();
			var loadFcm = FCM.Core.FcmData.FromFCM(data);
			if (loadFcm.FileHeader == null) {
				fcm.IsReadError = true;
				return fcm;
			}
			fcm.FileHeader = new FcmFileHeader(loadFcm.FileHeader);
			fcm.CutData = new FcmCutData(loadFcm.CutDataHeader, loadFcm.PieceTableHeader);
			return fcm;
		}

		public static FcmFile Create(System.IO.BinaryReader reader) {
			// Reads every byte from the stream's current position to its end.
			return Create(reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position)));
		}

		public bool IncludeRhinestone => CutData.IncludeRhinestone;
		public bool IncludePerforating => CutData.IncludePerforating;
		public bool IncludeNeedAdjustPosition => CutData.IncludeNeedAdjustPosition;
		/// <summary>
		/// A sheet id of 2 counts as roll feeder. This reads through CutData, so check IsReadError
		/// first: after a failed read this property and the Include flags throw
		/// NullReferenceException.
		/// </summary>
		public bool IsRollFeeder => CutData.CutDataHeader.SheetId == 2;
		public bool IsReadError { get; private set; }
	}
}
