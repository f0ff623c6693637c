/*
 * ThumbnailSetting holds thumbnail options as public fields. ApplySetting returns a disposable
 * applier that, when constructed, blocks history recording, disables the message center and raises
 * the scale limit. It then snapshots the current canvas flags into a fresh ThumbnailSetting and
 * writes this setting to the canvas. Dispose writes the snapshot back, resets the stroke override
 * and scale limit, re-enables messages, and then either cancels or releases history according to
 * NeedCancelHistory.
 */
using ScanCanvas.Fcmx;
using ScanCanvas.Structures;
using System;

namespace ScanCanvas.Fcmx {
	public class ThumbnailSetting {
		public enum ThumbnailArea {
			Artboard,
			Mat,
			MatBack,
			Custom,
			/// <summary>
			/// The aliases share values with the first four members, so CUT behaves as Mat,
			/// WholeCanvas as Artboard and ThumbnailRect as Custom.
			/// </summary>
			WholeCanvas = Artboard, CUT = Mat, ThumbnailRect = Custom,
		};

		public Rect ThumbnailRect;
		/// <summary>
		/// The getter returns the larger limit and the setter sets both. MaxSize is therefore 0
		/// only when neither limit is positive.
		/// </summary>
		public int MaxSize {
			get { return Math.Max(MaxWidth, MaxHeight); }
			set { MaxWidth = value; MaxHeight = value; }
		}
		public int MaxWidth = 256;
		public int MaxHeight = 256;
		public long BorderColor = DEFAULT_BORDER_COLOR;
		public ThumbnailArea Area;
		public bool MatVisible;
		public long BackColor;
		public bool CutAreaVisible;
		public bool GridVisible;
		public bool BorderVisible;
		public bool? AlignMarkVisible;
		public bool HidePath;
		public bool HideImage;
		public bool HideGuideLine;
		public bool MonoImage;
		public double? StrokeThickness;
		public const long DEFAULT_BORDER_COLOR = 4282862937L;
		/// <summary>
		/// Scale is private and only ReadSetting changes it. A setting the caller builds keeps 1.0,
		/// so WriteSetting sets the canvas scale to 1.0.
		/// </summary>
		double Scale = 1.0;
		public bool NeedCancelHistory = true;

		public IDisposable ApplySetting(IManager manager) {
			return new ThumbnailSettingApplier(manager, this);
		}

		class ThumbnailSettingApplier : IDisposable {
			IManager Manager;
			ThumbnailSetting Setting;
			ThumbnailSetting Original;
			internal ThumbnailSettingApplier(IManager manager, ThumbnailSetting setting) {
				this.Manager = manager;
				this.Setting = setting;
				// The snapshot is read before this setting is written, so Dispose can restore the
				// canvas state from before the thumbnail.
				this.Original = new ThumbnailSetting();
				this.Manager.HistoryManager.Prohibit(true);
				this.Manager.MessageCenter.Enabled = false;
				// Raises the limit to about 2777.8 percent.
				this.Manager.CanvasManager.MaxScalePercent = 100000 / 36.0; // 通常の拡大率制限によって実画素変更できないため、制限を緩和する
				Original.ReadSetting(this.Manager);
				this.Setting.WriteSetting(this.Manager);
			}

			public void Dispose() {
				// Only the canvas flags collected by ReadSetting are restored here. The snapshot's
				// hide and mono flags are false, so no figure is touched.
				Original.WriteSetting(this.Manager);
				this.Manager.CanvasManager.CanvasBack.CustomStrokeThickness = null;
				this.Manager.CanvasManager.MaxScalePercent = 1000;
				this.Manager.MessageCenter.Enabled = true;
				if (Setting.NeedCancelHistory) {
					this.Manager.HistoryManager.Cancel();
				} else {
					this.Manager.HistoryManager.Unprohibit(true);
				}
			}
		}

		void ReadSetting(IManager manager) {
			var canvasManager = manager.CanvasManager;
			Scale = canvasManager.Scale;
			MatVisible = canvasManager.MatVisible;
			BackColor = canvasManager.BackColor;
			AlignMarkVisible = canvasManager.AlignMarkVisible;
			CutAreaVisible = canvasManager.CutAreaVisible;
			GridVisible = canvasManager.GridVisible;
			BorderVisible = canvasManager.BorderVisible;
		}
		void WriteSetting(IManager manager) {
			var canvasManager = manager.CanvasManager;
			canvasManager.Scale = Scale;
			canvasManager.MatVisible = MatVisible;
			canvasManager.BackColor = BackColor;
			// A null AlignMarkVisible leaves the canvas's current value in place.
			if (AlignMarkVisible != null) {
				canvasManager.AlignMarkVisible = AlignMarkVisible.Value;
			}
			canvasManager.CutAreaVisible = CutAreaVisible;
			canvasManager.GridVisible = GridVisible;
			canvasManager.BorderVisible = BorderVisible;
			// The figure pass runs only when a hide or mono option is set. In mono mode, figures
			// get fill 0, an opaque black stroke and the default pen thickness.
			if (HidePath || HideImage || MonoImage || HideGuideLine) {
				foreach (var fig in manager.GetAllObjectsOnLayer<IFreeForm>()) {
					if (fig.IsImage && HideImage) {
						fig.Visible = false;
					}
					if (MonoImage) {
						fig.FillColor = 0;
						fig.StrokeColor = 0xFF000000;
						fig.SetStrokeThickness(ScanCanvas.Figure.Pen.CreateByDefaultSetting().StrokeThickness, ScanCanvas.Geometry.UnitConverter.Unit.sc);
					}
					if (!fig.IsImage && HidePath) {
						fig.Visible = false;
					}
					if (fig.IsGuideLine && HideGuideLine) {
						fig.Visible = false;
					}
				}
			}
		}
	}
}
