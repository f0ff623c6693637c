using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using System.Xml.Linq;
using AppKit;
using CoreGraphics;
using RenveLor.Thumbnail;
using Foundation;

using ScanCanvas.Canvas;
using ScanCanvas.Fcm;
using ScanCanvas.Fcmx;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Figure.Svg;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using ScanCanvas;

namespace RenveLor.Thumbnail.Mac {
	public static class ThumbnailProvider {
		// AES-256 request
		const int KEY_SIZE = 256;
		const int BLOCK_SIZE = 128;
		// The byte array size that processing AES encryption/decryption processing at a time
		const int PROCESS_BYTE = 1024;
		// Key to decrypt
		static readonly string keyString = "<AES-256 key: 32 hex bytes separated by '-'>";
		// Initial vector
		static readonly string ivString = "<AES IV: 16 hex bytes separated by '-'>";

		/// <summary>
		/// Add border to thumbnail image
		/// </summary>
		/// <param name="data">Original image data</param>
		/// <param name="isFTN">FTN?</param>
		/// <returns>Image data with border</returns>
		static byte[] AddBorder (byte[] data, bool isFTN)
		{
			using (var image = new NSImage (NSData.FromArray(data))) {
				image.Size = new CGSize(image.CGImage.Width, image.CGImage.Height);
				CGRect trimmedRect = GetTrimmingRect ((int)image.Size.Width, (int)image.Size.Height, isFTN).ToCGRect ();
				trimmedRect.Y = image.Size.Height - trimmedRect.Bottom;
				NSImage newImage = new NSImage (trimmedRect.Size);
				var size = new CGRect (CGPoint.Empty, trimmedRect.Size);
				newImage.LockFocus ();
				NSBezierPath path = NSBezierPath.FromRect (size);
				NSColor.White.SetFill ();
				path.Fill ();
				image.DrawInRect (size,
							trimmedRect,
							NSCompositingOperation.SourceOver,
							1.0f);
				newImage.UnlockFocus ();
				return newImage.NSImageToByteArray (true);
			}
		}

		/// <summary>
		/// Add roll feeder icon to thumbnail.
		/// </summary>
		/// <param name="data">Original image data</param>
		/// <returns>Image data with roll feeder icon</returns>
		static byte[] AddRollFeederIcon (byte[] data)
		{
			using (var image = new NSImage (NSData.FromArray(data))) {
				using (var icon = new NSImage (NSData.FromUrl(NSUrl.CreateFileUrl ("RollFeederIcon.png", null)))) {
					var newImage = new NSImage (image.Size);
					newImage.LockFocus ();
					image.DrawInRect (image.Size.ToCGRect (),
							image.Size.ToCGRect (),
							NSCompositingOperation.Copy,
							1.0f);
					icon.DrawInRect (icon.Size.ToCGRect (),
					                icon.Size.ToCGRect (),
					                NSCompositingOperation.SourceOver,
					                1.0f);
					newImage.UnlockFocus ();
					return newImage.NSImageToByteArray (true);
				}
			}
		}

		/// <summary>
		/// Create preview
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <returns>Preview data</returns>
		public static byte[] CreatePreview (byte[] data)
		{
			return CreatePreview (data, new ThumbnailSetting () {
				MaxSize = 0,
				AlignMarkVisible = false,
			});
		}

		/// <summary>
		/// Extract thumbnail
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <returns>Thumbnail data</returns>
		public static byte[] ExtractThumbnail (byte[] data)
		{
			if (data.Length <= 4) {
				return null;
			}
			try {
				string type = new string (data.Take (4).Select(b => (char)b).ToArray ());
				if ((type == "#FCM" || type == "#RCM" || type == "#VCM" || type == "#FCN" || type == "#RCN" || type == "#VCN" || type == "#FTN")) {
					return AddBorder (GetFCMThumbnail (data, type), type == "#FTN");
				}
				return GetFCMXThumbnail (data);
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Get the fcm thumbnail.
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <param name="type">File type</param>
		/// <returns>Thumbnail data</returns>
		static byte[] GetFCMThumbnail (byte[] data, string type)
		{
			using (var br = new BinaryReader (new MemoryStream (data))) {
				br.ReadBytes (4); // #FCM
				br.ReadBytes (4); // version number
				br.ReadUInt32 (); // file length
				br.ReadUInt32 (); // header length
				br.ReadBytes (8); // header unknown
				byte count = br.ReadBytes (1) [0];             
				br.ReadBytes (count * 2);                     // com comment
				count = br.ReadBytes (1) [0];                 // obj comment
				br.ReadBytes (count * 2);
				count = br.ReadBytes (1) [0];                 // file comment
				br.ReadBytes (count * 2);
				br.ReadBytes (2);             // cut data Id
				int len = br.ReadInt32 ();   // cut data length
				byte[] thumbnailData = br.ReadBytes (len);
				return thumbnailData;
			}
		}

		/// <summary>
		/// Get the fcmx thumbnail.
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <returns>Thumbnail data</returns>
		static byte[] GetFCMXThumbnail(byte[] data) {                   
			XElement fcmxElement = XElement.Parse (DecryptToTextWithAES (data));
			string thumbnailstring = fcmxElement
				?.Element ("FileHeaderSection")
				?.Element ("ThumbnailImage")?.Value ?? "";
			return Convert.FromBase64String (thumbnailstring);
		}

		static Rect GetTrimmingRect (int width, int height, bool isFTN)
		{
			if (isFTN) {
				return new Rect(0, 0, width, height);
			}

			if ((width == 92 && height == 100) || (width == 86 && height == 92) || (width == 88 && height == 88)) {
				return new Rect (0, 0, 88, 88);
			}
			if ((width == 174 && height == 152) || (width == 112 && height == 132) || (width == 88 && height == 182) || (width == 78 && height == 128)) {
				return new Rect (12, 2, 62, 122);
			}
			return new Rect (0, 0, width, height);
		}

		/// <summary>
		/// Create preview
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <param name="setting">Thumbnail setting</param>
		/// <returns>Preview data</returns>
		static byte[] CreatePreview (byte[] data, ThumbnailSetting setting)
		{
			if (data.Length <= 4) {
				return null;
			}
			try {
				string type = new string (data.Take (4).Select(b => (char)b).ToArray ());
				if ((type == "#FCN" || type == "#RCN" || type == "#VCN" || type == "#FTN")) {
					return ExtractThumbnail (data);
				}
				Manager manager = CreateManager ();
				if ((type == "#FCM" || type == "#RCM" || type == "#VCM")) {
					LoadFCMData (data, manager);
				} else {
					LoadFCMXData (data, manager);
				}
				return Convert.FromBase64String (manager.ThumbnailCreator.CreateFCMXThumbnail (setting));
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Load fcmx data.
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <param name="manager">Manger</param>
		static void LoadFCMXData(byte[] data, ScanCanvas.Manager manager) {
			XElement fcmxElement = XElement.Parse (DecryptToTextWithAES (data));
			FcmxFile FcmxFile = new FcmxFile (manager);
			FcmxFile.FromXml (fcmxElement, true);
		}

		/// <summary>
		/// Load fcm data.
		/// </summary>
		/// <param name="data">Original file data</param>
		/// <param name="manager">Manger</param>
		static void LoadFCMData (byte[] data, ScanCanvas.Manager manager)
		{
			using (var br = new BinaryReader (new MemoryStream (data))) {
				FcmFile file = FcmFile.Create (br);
				if (file.IsReadError) {
					throw new ArgumentException ("FCM Data Read Error");
				} else {
					FcmxFile fcmxFile = new FcmxFile (manager);
					fcmxFile.FromFcm (file);
					switch (file.CutData.CutDataHeader.SheetId) {
					case 1:
						manager.SetCanvasType (CanvasMatType.A4, 0, 0, Unit.PX);
						break;
					case 2:
						DoubleSize pSize = CanvasSizeInfo.GetRollFeederPInfo (CanvasSizeInfo.ConvertRollFeederCutAreaToCanvasArea (file.CutData.CutDataHeader.SheetHeight)).AllSizeSC;
						manager.SetCanvasType (CanvasMatType.RollFeeder, pSize.W, pSize.H, Unit.PX);
						break;
					default:
						manager.SetCanvasType (CanvasMatType.CanvasMat, 0, 0, Unit.PX);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Create manager
		/// </summary>
		/// <returns>Manager</returns>
		static Manager CreateManager ()
		{
			SynchronizationContext.SetSynchronizationContext (new SynchronizationContext ());
			NSApplication.CheckForIllegalCrossThreadCalls = false;
			SCLFlippedView noneImageView = new SCLFlippedView ();
			Global.Init (
				new NativeOperator (),
				new DeviceDependentParameter (),
				new InputDevices(),
				new FontCompatibilityConverter(),
				new FontCompatibilityConverter(),
				new SvgImportConfig ());
			var manager = new Manager (
				CollectionOrder.WindowCreation,
				new CanvasCreator (noneImageView),
				new DependencyInjectionService (),
				new UnitVec2 (6, 12, Unit.MM),
				1, 0.036);
			manager.MessageCenter.Enabled = false;
			manager.CanvasManager.AddMat (CanvasMatType.CanvasMat, "", "");
			manager.SetCanvasType (CanvasMatType.CanvasMat, 0, 0, Unit.PX);
			manager.CanvasManager.CalcScaleForMat (0, 0, Unit.PX);
			manager.CanvasManager.Show ();
			return manager;
		}

		/// <summary>
		/// Decrypt the data to string with AES.
		/// </summary>
		/// <param name="source">Encryted data</param>
		/// <returns>Decrypted data</returns>
		static string DecryptToTextWithAES (byte[] source)
		{
			byte[] decrypted = DecryptToByteWithAES (source);
			if (decrypted == null) {
				return "";
			}
			return Encoding.UTF8.GetString (decrypted);
		}

		/// <summary>
		/// Decrypt the data to the byte with AES.
		/// </summary>
		/// <param name="source">Encrypted data</param>
		/// <returns>Decrypted data</returns>
		static byte[] DecryptToByteWithAES (byte[] source)
		{
			if (source == null || source.Length == 0) {
				return null;
			}
			//{ Settings
			var aes = new AesCryptoServiceProvider ();
			//# Key length
			aes.KeySize = KEY_SIZE;
			//# AES mode.
			aes.Mode = CipherMode.CBC;
			//# The method of adjustment
			aes.Padding = PaddingMode.PKCS7;
			//# Key and initial vector
			aes.Key = createBinaryFromString (keyString);
			aes.IV = createBinaryFromString (ivString);
			//}
			try {
				using (var decryptor = aes.CreateDecryptor ()) {
					return decryptor.TransformFinalBlock (source, 0, source.Length);
				}
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// Create the data from base-16 string.
		/// </summary>
		/// <param name="data">Base-16 data</param>
		/// <returns>Decimal data</returns>
		static byte[] createBinaryFromString (string data)
		{
			if (string.IsNullOrEmpty (data)) {
				return null;
			}
			return data.Split ('-').Select (b => Convert.ToByte (b, 16)).ToArray ();
		}
	}
}
