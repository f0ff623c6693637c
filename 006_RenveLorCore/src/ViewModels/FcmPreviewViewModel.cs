/*
 * Builds an FCM preview dialog for the canvas of the main view model, then exports, transfers or
 * sends the data over USB when OK is pressed. The constructor calls
 * ImportManager.SelectAndLoadFile on the canvas manager and saves the canvas to FCM bytes. It then
 * clears the canvas and rebuilds it from those bytes, keeping the bytes for the OK button. Errors
 * other than canvas size disable OK. PreviewImageData switches the canvas to its FCM type to
 * render a thumbnail, then restores the earlier type and size.
 */
using RenveLor.Core;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using System.Collections.Generic;
using RenveLor.Core.Utils;
using ScanCanvas;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
	/// <summary>
	/// FCMプレビューダイアログ
	/// </summary>
	public class FcmPreviewViewModel : BaseDialogViewModel
	{
		/// <summary>
		/// ダイアログサービス
		/// </summary>
		private IBaseDialogService dialogService;

		public MainViewModel mainViewModel;
		/// <summary>
		/// Reads through mainViewModel on every access, so mainViewModel must be set first; the
		/// constructor assigns it before its first use of Manager.
		/// </summary>
		public ScanCanvas.Manager Manager
		{
			get
			{
				return mainViewModel.CanvasViewModelInstance.CanvasManager;
			}
		}

		/// <summary>
		/// ファイルのキャンセルが発生したか
		/// </summary>
		public bool isCancelled;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="service">Service.</param>
		/// <param name="mainViewModel">Main view model.</param>
		public FcmPreviewViewModel(IBaseDialogService service, MainViewModel mainViewModel)
		{
			this.dialogService = service;
			this.mainViewModel = mainViewModel;

			// 最初に1度FCM保存を行い、オブジェクト整理後FCMを読み込む

			// FCMとして保存する
			ImportManager.Instance.SelectAndLoadFile(Manager);
			Manager.CanvasManager.ScalePercent = 100;

			// ret.Data holds the FCM bytes and ret.Errors the error codes; the same bytes are
			// stored for the OK button and reloaded below.
			var ret = FcmManager.Instance.SaveFcmData(Manager);

			// サイズ不適合は無視してダイアログを表示
			ret.Errors.Remove(ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.E02_INVALID_CANVAS_SIZE);

			this.FcmData = ret.Data;
			// Computed after the canvas-size error is removed, so a size mismatch alone leaves the
			// OK button enabled.
			this.hasError = ret.Errors.Count > 0;

			// 以降はFCM読み込みの処理
			Manager.UIContext.BeginInvoke(() =>
			{
				FcmManager.Instance.ShowToFCMErrors(ret);
			});

			// The canvas is cleared and then rebuilt from the saved bytes, so the preview shows
			// the content as read back from FCM.
			Manager.CreateNew("");

			var file = FcmManager.Instance.LoadFcmData(ret.Data);
			new ScanCanvas.Fcmx.FcmxFile(Manager).FromFcm(file);

		}

		private byte[] FcmData;
		/// <summary>
		/// ボタンリスト
		/// </summary>
		/// <value>The common button list.</value>
		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				// A new list is built on each read; the OK button is enabled only when hasError is
				// false.
				return new List<BaseDialogButton>
				{

					//OKボタン
					new BaseDialogButton(
						Resources.BUTTON_TITLE_OK,
						() =>
						{
							// 転送先タイプによって挙動が変わる
							if (CommandType.Export == CommandUtil.CommandType)
							{
								this.isCancelled = FcmManager.Instance.SelectAndSaveFile(FcmData);
							}

							// 転送
							if (CommandType.Transfer == CommandUtil.CommandType)
							{
								FcmManager.Instance.TransferFile(FcmData);
							}

							// For a USB transfer, Item1 true means failure, and Item2 is passed on
							// to the error dialog.
							if (CommandType.Transferusb == CommandUtil.CommandType)//USB転送
							{
								var tuple = FcmManager.Instance.TransferUsbFile(FcmData);
								if (tuple.Item1)
								{
									CDI.Resolve<IMessageDialogService>().ShowUsbTransferError(tuple.Item2, TransferKind.FCM);
								}
							}

							// Dismiss runs after whichever branch ran, and also when no command
							// type matched.
							this.dialogService.Dismiss();
						},
						BaseDialogButton.BaseDialogButtonStyleKind.Positive, !this.hasError),
					//キャンセルボタン
					new BaseDialogButton(
						Resources.BUTTON_TITLE_CANCEL,
						this.dialogService.Dismiss,BaseDialogButton.BaseDialogButtonStyleKind.Normal, true),
				};
			}
		}

		private bool hasError;

		public string PreviewImageData
		{
			get
			{
				// サムネイル計算時は出力サイズを100mmx100mm(==実寸)にする
				var canvasSizeSC = Manager.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC;
				// The current size in mm is captured first so the restore call below can put it
				// back; every read of this property switches the canvas and then restores it.
				Manager.SetCanvasType(Manager.CanvasManager.TypeForFCM, 0, 0, ScanCanvas.Geometry.UnitConverter.Unit.mm);

				// サムネイルを算出する
				var thumbnailData = Manager.ThumbnailCreator.CreateFCMXThumbnail(new ScanCanvas.Fcmx.ThumbnailSetting()
				{
					Area = ScanCanvas.Fcmx.ThumbnailSetting.ThumbnailArea.CUT,
					BackColor = 0xFFFFFFFF,
					MaxSize = 600,
					CutAreaVisible = true,
					AlignMarkVisible = false
				});

				// サムネイル作成後にキャンバスを元に戻す
				Manager.SetCanvasType(Manager.CanvasManager.Type, canvasSizeSC.W, canvasSizeSC.H, ScanCanvas.Geometry.UnitConverter.Unit.mm);

				return thumbnailData;
			}
		}
	}

}
