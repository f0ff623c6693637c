/*
 * Exports the canvas to a PDF file. The alignment-mark view and the canvas view are each captured
 * as PDF data over the canvas rectangle while thumbnail settings hide guide lines, and also hide
 * paths in N4OrOver mode. The two captures are then stacked in one image view, whose PDF bytes are
 * written to the path. Any exception gives a false result.
 */
using AppKit;
using Foundation;
using CoreGraphics;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Geometry;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// PDF出力
	/// </summary>
	class PDFService : IPDFService
	{
		/// <summary>
		/// PDFへエクスポート
		/// </summary>
		/// <param name="path"></param>
		/// <param name="manager"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		public ReturnValue ExportToPDF(string path, IManager manager, PDFExportMode mode)
		{
			try
			{
				// Example: 72 / 96 = 0.75, so one 96 dpi pixel becomes 0.75 PDF point.
				var dpi = 72.0 / 96.0; // 96 pixel/inch -> 72 point/inch
				var pixel_of_1mm = UnitConverter.SCToPixel(1) * dpi;

				NSView alignmarkview = manager.CanvasManager.CanvasAlignMark.GetContainer<NSView>();
				SCLMainView canvasview = manager.CanvasManager.CanvasView.GetContainer<SCLMainView>();
				ViewSize vs = canvasview.ViewSize;

				var setting = new ThumbnailSetting
				{
					HidePath = mode == PDFExportMode.N4OrOver,
					HideGuideLine = true,
				};

				NSData data_align, data_canvas;
				// Both captures must happen inside this block so that they see the applied
				// setting.
				using (setting.ApplySetting(manager))
				{
					data_align = alignmarkview.DataWithPdfInsideRect(vs.CanvasRect);
					data_canvas = canvasview.DataWithPdfInsideRect(vs.CanvasRect);
				}

				// The returned rectangle becomes the frame of both image views, so the two images
				// line up.
				var scale = ScanCanvas.Util.Scale(new CGRect(CGPoint.Empty, vs.CanvasSize), pixel_of_1mm);

				using (NSImage img_align = new NSImage(data_align))
				using (NSImage img_canvas = new NSImage(data_canvas))
				using (NSImageView iva = new NSImageView(scale) { Image = img_canvas })
				using (NSImageView ivc = new NSImageView(scale) { Image = img_align })
				{
					// ivc holds the alignment image, so adding it as a subview of iva draws the
					// marks on top of the canvas image.
					iva.AddSubview(ivc);
					NSData result = iva.DataWithPdfInsideRect(iva.Frame);
					return Mvx.IoCProvider.Resolve<IFileService>().WriteAllByte(path, result.ToArray());
				}
			}
			catch
			{
				// Failures in capture, conversion or writing are not reported separately; all of
				// them give false.
				return false;
			}
		}
	}
}
