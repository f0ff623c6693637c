using System;
using System.Web;

using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Views.Converters;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.CustomControl;

using Foundation;
using WebKit;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Commands;

namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
    [Register ("ExportFcmDialogViewController")]
    public partial class ExportFcmDialogViewController : Base.ViewControllerBase
	{
        #region Constructors
		public ExportFcmDialogViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public ExportFcmDialogViewController (NSCoder coder) : base (coder)
		{
            Initialize();
        }

        public ExportFcmDialogViewController() : base("ExportFcmDialogView", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {

        }

        #endregion

        #region ViewModelの取得

        /// <summary>
        /// ViewModelの取得(Generic対応)
        /// </summary>
        private new ExportFcmDialogViewModel ViewModel
        {
            get { return (ExportFcmDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
        #endregion

        #region View初期化

        protected override void InitializeViews()
        {
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;

            labelSelectMethod.StringValue = Resources.LABEL_EXPORT_TRANSFER_METHOD;

            buttonExport.Title = Resources.BUTTON_TITLE_EXPORT_FCM;
            
            buttonTransfer.Title = Resources.BUTTON_TITLE_TRANSFER;

            buttonTransferUsb.Title = Resources.BUTTON_TITLE_TRANSFER_VIA_USB;

            buttonSetting.Title = Resources.BUTTON_TITLE_ADVANCED_SETTING;
                        
            buttonCancel.Title = Resources.BUTTON_TITLE_CANCEL;

            buttonExport.ToolTip = Resources.TOOLTIP_EXPORT_FCM;
            buttonTransfer.ToolTip = Resources.TOOLTIP_TRANSFER;
            buttonTransferUsb.ToolTip = Resources.TOOLTIP_TRANSFER_VIA_USB;

            buttonExport.AdjustBounds();
            buttonTransfer.AdjustBounds();
            buttonTransferUsb.AdjustBounds();

            buttonExport.Activated += (object o, EventArgs e) =>
            {
                ViewModel.ExportCommand.Execute();
            };

            buttonTransfer.Activated += (object o, EventArgs e) =>
            {
                ViewModel.TransferCommand.Execute();
            };

            buttonTransferUsb.Activated += (object o, EventArgs e) =>
            {
                ViewModel.TransferUsbCommand.Execute();
            };

            buttonCancel.Activated += (object o, EventArgs e) =>
            {
                ViewModel.CloseCommand.Execute();
            };            
        }

        protected override void SetBindings()
        {
            var _set = this.CreateBindingSet<ExportFcmDialogViewController, ExportFcmDialogViewModel>();

            _set.Bind<ImageAndTitleButtonView>(this.buttonTransfer).For(v => v.Enabled).To(vm => vm.TransferCommand.Executable);

            _set.Bind<ImageAndTitleButtonView>(this.buttonTransferUsb).For(v => v.Enabled).To(vm => vm.TransferUsbCommand.Executable);

            _set.Bind<NSButton>(this.buttonSetting)
                .For(v => v.Hidden)
                .To(vm => vm.ShouldEnableForTiling)
                .WithConversion(new InvertBoolConverter(), null);

            _set.Apply();
        }

        #endregion

        public new ExportFcmDialogView View
		{
			get { return (ExportFcmDialogView)base.View; }
		}

        #region Titleの取得

        /// <summary>
        /// Titleの取得
        /// </summary>
        public override string Title
        {
            get
            {
                return Resources.TITLE_EXPORT_TRANSFER;
            }
        }

        #endregion

        #region 「コンピューター」ボタン表示設定
        [Export("TransferUsbVisible")]
        public bool TransferUsbVisible
        {
            get
            {
                return ViewModel.TransferUsbVisible;
            }
        }
        #endregion

        #region Outlets

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        ImageAndTitleButtonView buttonExport { get; set; }

        [Outlet]
        NSButton buttonSetting { get; set; }

        [Outlet]
        ImageAndTitleButtonView buttonTransfer { get; set; }

        [Outlet]
        ImageAndTitleButtonView buttonTransferUsb { get; set; }

        [Outlet]
        NSTextField labelSelectMethod { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (buttonSetting != null)
            {
                buttonSetting.Dispose();
                buttonSetting = null;
            }

            if (buttonCancel != null)
            {
                buttonCancel.Dispose();
                buttonCancel = null;
            }

            if (buttonExport != null)
            {
                buttonExport.Dispose();
                buttonExport = null;
            }

            if (buttonTransfer != null)
            {
                buttonTransfer.Dispose();
                buttonTransfer = null;
            }

            if (buttonTransferUsb != null)
            {
                buttonTransferUsb.Dispose();
                buttonTransferUsb = null;
            }

            if (labelSelectMethod != null)
            {
                labelSelectMethod.Dispose();
                labelSelectMethod = null;
            }
        }

        #endregion
    }
}
