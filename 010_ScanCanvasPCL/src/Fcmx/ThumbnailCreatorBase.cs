/*
 * Base class for thumbnail creators. It provides fixed per-mat-type size tables, each of which
 * falls back to zeros for an unlisted type. CreateFCMXThumbnail applies a ThumbnailSetting for the
 * duration of a using block. Inside that block it works out the region to capture and a zoom
 * factor, sets stroke thickness in output pixels, and passes the region to the subclass's
 * InnerCreateFCMXThumbnail. The setting is undone when the block exits, even on an exception.
 */
using ScanCanvas.Fcm;
using ScanCanvas.Structures;
using ScanCanvas.Geometry;
using System;
using System.Collections.Generic;

namespace ScanCanvas.Fcmx {
	public abstract class ThumbnailCreatorBase : IThumbnailCreator {
		public IManager Manager { get; set; }
		public abstract byte[] CreateFCMThumbnail();
		public abstract byte[] CreateTilingThumbnail(IEnumerable<IFreeForm> excludes);
		public static DoubleSize GetCanvasSize(CanvasMatType canvasMatType) {
			switch (canvasMatType) {
				case CanvasMatType.Inch12P:
					return new DoubleSize(82.0, 82.0);
				case CanvasMatType.Inch24P:
					// The 24-inch mat and the roll feeder in portrait share one size, and
					// RollFeederL swaps its width and height.
					return new DoubleSize(58.0, 118.0);
				case CanvasMatType.RollFeederP:
					return new DoubleSize(58.0, 118.0);
				case CanvasMatType.RollFeederL:
					return new DoubleSize(118.0, 58.0);
			}
			return new DoubleSize(0, 0);
		}
		public static DoubleSize GetBlockSize(CanvasMatType canvasMatType) {
			switch (canvasMatType) {
				case CanvasMatType.Inch12P:
					return new DoubleSize(3.0, 3.0);
				case CanvasMatType.Inch24P:
				case CanvasMatType.RollFeederP:
				case CanvasMatType.RollFeederL:
					return new DoubleSize(3.0, 4.0);
			}
			return new DoubleSize(0, 0);
		}
		/// <summary>
		/// Returns four entries. For RollFeederL they are the portrait entries rotated by one
		/// place, so {14,5,6,5} becomes {5,6,5,14}. An unlisted type gets four zeros.
		/// </summary>
		public static int[] GetOffset(CanvasMatType canvasMatType) {
			switch (canvasMatType) {
				case CanvasMatType.Inch12P:
					return new int[] { 3, 4, 3, 2 };
				case CanvasMatType.Inch24P:
				case CanvasMatType.RollFeederP:
					return new int[] { 14, 5, 6, 5 };
				case CanvasMatType.RollFeederL:
					return new int[] { 5, 6, 5, 14 };
			}
			return new int[4];
		}
		public static DoubleSize GetSheetSize(CanvasMatType canvasMatType) {
			switch (canvasMatType) {
				case CanvasMatType.Inch12P:
					return new DoubleSize(29667.0, 29880.0);
				case CanvasMatType.Inch24P:
				case CanvasMatType.RollFeederP:
					return new DoubleSize(29667.0, 60360.0);
				case CanvasMatType.RollFeederL:
					return new DoubleSize(60360.0, 29667.0);
			}
			return new DoubleSize(0, 0);
		}

		public string CreateFCMXThumbnail(ThumbnailSetting setting) {
			using (setting.ApplySetting(this.Manager)) {
				var canvasManager = this.Manager.CanvasManager;
				DoubleSize size = canvasManager.CanvasBack.GetMatBackSize(canvasManager.CanvasBack.Type);
				DoubleSize matSize = canvasManager.CanvasBack.GetMatSize(canvasManager.CanvasBack.Type);
				DoublePoint pos = canvasManager.CanvasView.Pos;
				// For MatBack, size stays the back size and the origin moves back by half the
				// margin so that the mat is centred. For example, a back 100 wide around a mat 80
				// wide moves pos.X by 10.
				if (setting.Area == ThumbnailSetting.ThumbnailArea.MatBack) {
					pos.X -= (size.W - matSize.W) / 2.0;
					pos.Y -= (size.H - matSize.H) / 2.0;
				} else if (setting.Area == ThumbnailSetting.ThumbnailArea.Mat) {
					size = matSize;
				} else if (setting.Area == ThumbnailSetting.ThumbnailArea.Artboard) {
					size = canvasManager.CanvasBack.CanvasArea.Size;
				} else if (setting.Area == ThumbnailSetting.ThumbnailArea.Custom) {
					var rect = setting.ThumbnailRect;
					size = rect.Size;
					// A custom rectangle is taken as an offset from the current view position.
					pos.AddXY(rect.TopLeft);
				}
				// A MaxSize of 0 means neither limit is set, so a fixed scale of one sc unit to
				// pixels is used. Otherwise the zoom is the largest that fits both limits: a 512
				// by 128 region with 256 limits gives 0.5.
				double zoom = setting.MaxSize == 0 ? UnitConverter.SCToPixel(1) :
					Math.Min(setting.MaxWidth / size.W, setting.MaxHeight / size.H);
				if (setting.MonoImage && setting.StrokeThickness != null) {
					foreach (var figure in this.Manager.GetAllObjects<IFreeForm>()) {
						// The thickness is divided by zoom so that strokes come out at the
						// requested width in output pixels.
						figure.SetStrokeThickness(setting.StrokeThickness.Value / zoom, UnitConverter.Unit.sc);
					}
				}
				if (setting.Area == ThumbnailSetting.ThumbnailArea.Custom) {
					// The custom region is grown by 1 / zoom, which is one output pixel, after the
					// stroke thickness has been set.
					Rect rect = new Rect(pos, size).Inflate(1 / zoom);
					size = rect.Size;
					pos = rect.TopLeft;
				}
				// The canvas back border is drawn one output pixel thick. The applier's Dispose
				// resets it to null.
				canvasManager.CanvasBack.CustomStrokeThickness = 1 / zoom;
				return InnerCreateFCMXThumbnail(new Rect(pos, size), setting);
			}
		}

		protected abstract string InnerCreateFCMXThumbnail(Rect Rect, ThumbnailSetting setting);
	}
}
