using System;
using System.Collections.Generic;
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Core.ViewModels.Sticker;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 汎用的なダイアログサービス。登録処理後にIWindowServiceと同じような動作が可能です。
    ///  プロジェクトにより、Utility系サービスは作りたいので
    /// </summary>
    public interface IBaseDialogService : IWindowService
    {
        /// <summary>
        /// Shows the window for an arbitrary MvvmCross view model. The dedicated methods below
        /// cover dialogs that need extra arguments.
        /// </summary>
        void ShowWindow(MvvmCross.Core.ViewModels.MvxViewModel viewModel);

        /// <summary>
        /// MAT size dialog display
        /// </summary>
        void ShowMatPreviewDialog();

        /// <summary>
        /// MAT cutting dialog display
        /// </summary>
        /// <param name="matDataList"></param>
        void ShowMatExportDialog(IList<MatData> matDataList);

        /// <summary>
        /// Shape stretch dialog display
        /// </summary>
        /// <param name="canvasViewModel"></param>
        /// <param name="orgW"></param>
        /// <param name="orgH"></param>
        /// <param name="cancelButtonPressedAction"></param>
        void ShowShapeStretchDialog(CanvasViewModel canvasViewModel, double orgW, double orgH, Action cancelButtonPressedAction);

        /// <summary>
        /// Opens the offset dialog bound to the given canvas view model.
        /// </summary>
        void ShowOffsetDialog(CanvasViewModel canvasViewModel);

        /// <summary>
        /// display About
        /// </summary>
        void ShowAboutDialog();
        
        /// <summary>
        /// Refer to the Software License Ag dialog
        /// </summary>
        void ShowLicenseDialog();
        
        /// <summary>
        /// 認証情報表示ダイアログ
        /// </summary>
        void ShowAuthentificationInformationDialog();

        /// <summary>
        /// 出力ダイアログ表示
        /// </summary>
        /// <param name="fcmData"></param>
        void ShowExportDialog(byte[] fcmData);

        /// <summary>
        /// タイリング設定ダイアログを表示します
        /// </summary>
        /// <param name="canvasViewModel"></param>
        void ShowTilingSettingDialog(CanvasViewModel canvasViewModel);

        /// <summary>
        /// Dialog for adjusting Setting of autotracing
        /// </summary>
        /// <param name="imageFilePath"></param>
        /// <param name="canvasViewModel"></param>
        bool ShowImageTraceDialog(string imageFilePath, CanvasViewModel canvasViewModel);

        /// <summary>
        /// Dialog Display for Autotracing. Image File Load
        /// </summary>
        /// <param name="scanData"></param>
        /// <param name="canvasViewModel"></param>
        bool ShowImageTraceDialog(ScanData scanData, CanvasViewModel canvasViewModel);

        /// <summary>
        /// Dialog Display for Autotracing. Frees FormData or ScanData Load
        /// </summary>
        /// <param name="freeForm"></param>
        /// <param name="canvasViewModel"></param>
        bool ShowImageTraceDialog(ScanCanvas.IFreeForm freeForm, CanvasViewModel canvasViewModel);
        
        /// <summary>
        /// File-selection step before tracing. Unlike the ShowImageTraceDialog overloads, it
        /// returns no result to the caller.
        /// </summary>
        void ShowImageTraceFileSelectDialog(CanvasViewModel canvasViewModel);

        /// <summary>
        ///  Template Selection Dialog
        /// </summary>
        void ShowStickerDialog();

        /// <summary>
        /// Template Add  Dialog
        /// </summary>
        void ShowStickerAddDialog(StickerCanvasViewModel viewModel);

        /// <summary>
        /// 設計データ転送成功ダイアログ
        /// </summary>
        void ShowTransferSuccessDialog();

        /// <summary>
        /// 設計データ転送失敗ダイアログ
        /// </summary>
        void ShowTransferFailDialog(TransferFailType type = TransferFailType.SendFcm);

        /// <summary>
        /// Open the Language Setting Dialog
        /// </summary>
        void ShowLanguageSettingDialog();

        /// <summary>
        /// Opens the weeding box dialog for the given canvas.
        /// </summary>
        void ShowWeedingBoxDialog(CanvasViewModel canvasViewModel);

        /// <summary>
        /// Takes both the canvas and the rhinestone view model.
        /// </summary>
        void ShowRhinestoneCountDialog(CanvasViewModel canvasViewModel, RhinestoneViewModel rhinestoneViewModel);
    }
}
