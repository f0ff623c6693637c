/*
 * Lets the user pick an image for image tracing, either from a local file or from scan data
 * downloaded from a server, and hands it to the image trace dialog. Both commands record an
 * analytics event and then load the data; when the trace dialog returns true, this dialog is
 * dismissed. The download path posts the device UUID and access code and maps each failure to an
 * error dialog plus an analytics error event. On success it converts the XML reply into ScanData
 * before opening the trace dialog. The footer holds only a Cancel button, built once in the
 * constructor.
 */
using System.Collections.Generic;
using ScanCanvas;
using ScanCanvas.Fcm;
using MvvmCross.Platform;
using RenveLor.Core;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using RenveLor.Core.Utils;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
    using ImageTraceManager = RenveLor.Core.Models.ImageTraceManager;
	/// <summary>
	/// 画像トレースファイル選択ダイアログViewModel
	/// </summary>
	public class ImageTraceFileSelectDialogViewModel : BaseDialogViewModel
	{
		private CanvasViewModel canvasViewModel;
		private IBaseDialogService dialogService;
		private IMessageDialogService messageDialogService;
        private IIndicatorDialogService indicator;
		/// <summary>
		/// Built once by createFooterButtons and returned as the same instance on every read of
		/// CommonButtonList.
		/// </summary>
		private List<BaseDialogButton> commonButtonList;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageTraceFileSelectDialogViewModel"/> class.
		/// </summary>
		/// <param name="service">Service.</param>
		/// <param name="canvasViewModel">View model.</param>
		public ImageTraceFileSelectDialogViewModel (IBaseDialogService service, CanvasViewModel canvasViewModel)
		{
			this.canvasViewModel = canvasViewModel;
			this.dialogService = service;
			// Both services are resolved once here; downloadAndLoadData uses messageDialogService
			// for every error it reports.
			this.messageDialogService = CDI.Resolve<IMessageDialogService>();
            this.indicator = CDI.Resolve<IIndicatorDialogService>();
			this.createFooterButtons();
		}

		private void createFooterButtons()
		{
			this.commonButtonList = new List<BaseDialogButton>()
			{

				//キャンセルボタン
				new BaseDialogButton(
					Resources.BUTTON_TITLE_CANCEL,
					() =>
					{
						CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Cancel, "", 1);
						this.dialogService.Dismiss();
					},BaseDialogButton.BaseDialogButtonStyleKind.Normal,true),
			};
		}
		/// <summary>
		/// フッターボタンリスト
		/// </summary>
		/// <value>The common button list.</value>
		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				return this.commonButtonList;
			}
		}

		private PropertyBindableCommand localFileSelectCommand;
		/// <summary>
		/// PCからファイルを選択して読み込むボタン
		/// </summary>
		/// <value>The local file select command.</value>
		public PropertyBindableCommand LocalFileSelectCommand
		{
			get
			{
				// The command is created on first read and cached, so all bindings share one
				// instance.
				return this.localFileSelectCommand ??
					   (this.localFileSelectCommand = new PropertyBindableCommand(
						   () =>
						   {
							   CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_LoadFromPC, "", 1);
							//PC上のファイルを選択して読み込みを実行
							this.selectAndLoadFile();
						   }));
			}
		}
			
		private PropertyBindableCommand cloudFileSelectCommand;
		/// <summary>
		/// クラウドに保存したファイルを選択するボタン
		/// </summary>
		/// <value>The cloud file select command.</value>
		public PropertyBindableCommand CloudFileSelectCommand
		{
			get
			{
				return this.cloudFileSelectCommand ??
					   (this.cloudFileSelectCommand = new PropertyBindableCommand(
						   () =>
						   {
							   CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_LoadScanData, "", 1);
							//クラウド上のファイルをダウンロード
                            this.downloadAndLoadData();
                            // downloadAndLoadData is async void and normally returns to this call
                            // at its first await, so Show runs while the request is outstanding;
                            // the method dismisses the indicator once the response arrives.
                            this.indicator.Show(Resources.LABEL_WAIT);
						   }));
			}
		}

        private void selectAndLoadFile()
		{
            //PC上から選択して読み込み
            var path = ImageTraceManager.Instance.SelectFile(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect);
            // A null or empty path does nothing and leaves this dialog open.
            if (!string.IsNullOrEmpty(path))
            {
                //画像トレースダイアログを表示
                if (Mvx.Resolve<IBaseDialogService>().ShowImageTraceDialog(path, this.canvasViewModel))
                {
                    //ダイアログを閉じる
                    this.dialogService.Dismiss();
				} 
            }
		}

		private async void downloadAndLoadData()
		{
			var tracking = CDI.Resolve<IGoogleAnalyticsService>();
			var code = CanvasAccessUtil.AccessCode;
			var uuid = DeviceUUIDSettingManager.Instance.Setting.DeviceUUID;
			// Item1 carries the HTTP error kind, None on success, and Item2 the response text.
			var stringData =
				await HttpClientService.Instance.PostFormContent(
					URLUtil.GetDownloadScanDataURL(),
					new Dictionary<string, string>()
					{
						{URLUtil.PostParameterDeviceUUID, uuid},
						{URLUtil.PostParameterAccessCode, code},
					}, 40);
			//レスポンス判定
			//ダウンロード処理完了
			//indicatorはdismiss
			this.indicator.Dismiss();

			//通信エラー
			if (stringData.Item1 != HttpErrorKind.None)
			{
						// A transport error is reported by its app error code both to analytics
						// and to the error dialog.
						tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Error, stringData.Item1.GetAppErrorCode().ToString(), 1);
				this.messageDialogService.ShowError(stringData.Item1.GetAppErrorCode());
				return;
			}
			//レスポンスが不正
			var result = CanvasAccessUtil.ParseResponse<ScanDataXml>(stringData.Item2);
			// Only SUCCESS falls through to parsing; each other result returns after tracking and
			// showing its own error, and any unlisted result is treated like ERROR_UNKNOWN as
			// E00011.
			switch (result)
			{
				case CanvasResult.SUCCESS:
					break;
				case CanvasResult.E022_SNCONLINE_NOT_REGISTERED:
					//GAトラッキング
					
                    tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E01004.ToString(), 1);

					// An unregistered account shows the receive-scan-data transfer failure dialog
					// instead of a plain error message.
					Mvx.Resolve<IBaseDialogService>().ShowTransferFailDialog(TransferFailType.ReceiveScanData);
					return;
				case CanvasResult.E023_SCANDATA_NOT_EXIST:
					//GAトラッキング
					tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect,GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E01005.ToString(), 1);
					this.messageDialogService.ShowError(ErrorCode.E01005);
					return;
				case CanvasResult.E001_AUTH:
					//GAトラッキング
					tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E01001.ToString(), 1);
					this.messageDialogService.ShowError(ErrorCode.E01001);
					return;
				case CanvasResult.E002_WRONG_CODE:
				// A wrong code and an already logged-out session share error E01002.
				case CanvasResult.E004_ALREADY_LOGOUT:
					//GAトラッキング
					tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E01002.ToString(), 1);
					this.messageDialogService.ShowError(ErrorCode.E01002);
					return;
				case CanvasResult.E011_REQUEST_HEADER:
					//GAトラッキング
					tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E01003.ToString(), 1);
					this.messageDialogService.ShowError(ErrorCode.E01003);
					return;
				case CanvasResult.ERROR_UNKNOWN:
				default:
					//GAトラッキング
					tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00011.ToString(), 1);
					this.messageDialogService.ShowError(ErrorCode.E00011);
					return;
			}
			
			// ParseResponse above is used only for its result code; the body is deserialized again
			// here into the ScanDataXml passed to the conversion.
			var xml = XmlSerializeUtil.LoadFromString<ScanDataXml>(stringData.Item2);
			//ScanDataを作成
			var error = false;
			ScanData data = null;
			// Any exception from the conversion is caught and handled like a null result.
			try
			{
				data = ScanData.ConvertFromScanDataXml(xml);
			}
			catch
			{
				error = true;
			}

			// A conversion failure and a null ScanData both end in error E00011, the same code
			// used for an unknown server result.
			if (data == null || error)
			{
				tracking.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_FileSelect,
				                      GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00011.ToString(),
				                      1);
				this.messageDialogService.ShowError(ErrorCode.E00011);
				return;
			}
            //画像トレースダイアログを表示
            if (Mvx.Resolve<IBaseDialogService>().ShowImageTraceDialog(data, this.canvasViewModel))
            {
                //ダイアログを閉じる
    			this.dialogService.Dismiss();
            }
		}
	}
}
