using System;
using System.Web;

using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;

using Foundation;
using WebKit;
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Commands;


namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	[Register ("UpdateDialogViewController")]
	public partial class UpdateDialogViewController : Base.ViewControllerBase
	{
        #region Constructors
		public UpdateDialogViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public UpdateDialogViewController (NSCoder coder) : base (coder)
		{
            Initialize();
        }

        public UpdateDialogViewController(UpdateDialogViewModel vm) : base("UpdateDialogView")
        {
            ViewModel = vm;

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
        private new UpdateDialogViewModel ViewModel
        {
            get { return (UpdateDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }
        #endregion

        #region Titleの取得

        /// <summary>
        /// Titleの取得
        /// </summary>
        public override string Title
        {
            get
            {
                return Resources.MESSAGE_TITLE_UPDATE;
            }
        }

        #endregion

        #region Lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            setIconImage();

            textTitle.StringValue = this.Title;
            textMessage.StringValue = ViewModel.Message;

            checkBox.Title = Resources.LABEL_ALWAYS_CHECK_UPDATE;
            detailButton.Title = Resources.BUTTON_CHECK_DETAILS;
            cancelButton.Title = Resources.BUTTON_TITLE_CANCEL;
            updateButton.Title = Resources.BUTTON_TITLE_UPDATE;
            okButton.Title = Resources.BUTTON_TITLE_OK;
        }

        [Export("AlwaysCheckUpdate")]
        public bool AlwaysCheckUpdate
        {
            get
            {
                return ViewModel.AlwaysCheckUpdate;
            }

            set
            {
                ViewModel.AlwaysCheckUpdate = value;
            }
        }

        [Export("IsLatest")]
        public bool IsLatest
        {
            get
            {
                return ViewModel.IsLatest;
            }
        }

        [Export("IsMondateyUpdate")]
        public bool IsMondateyUpdate
        {
            get
            {
                return ViewModel.IsMondateyUpdate;
            }
        }
        #endregion

        #region  ヘルパーメソッド
        private void setIconImage()
        {
            if (string.IsNullOrEmpty(ViewModel.ImagePath) == false)
            {
                imageIcon.Image = NSImage.ImageNamed(ViewModel.ImagePath);
            }
            else
            {
                imageIcon.Image = NSImage.ImageNamed("alert_info");
            }
        }

        

        #endregion

        #region View Initialize

        protected override void InitializeViews()
        {

        }

        protected override void SetBindings()
        {

        }

        #endregion

        #region DesigneですFormで作成したイベントハンドラ

        //  okActionメソッド　OKボタン押下イベントハンドラ
        [Action("okAction:")]
        private void okAction(NSObject sender)
        {
            ViewModel.CloseCommand.Execute();
        }

        //  cancelActionメソッド　キャンセルボタン押下イベントハンドラ
        [Action("cancelAction:")]
        private void cancelAction(NSObject sender)
        {
            ViewModel.CloseCommand.Execute();

        }

        //  detailActionメソッド　詳細ボタン押下イベントハンドラ
        [Action("detailAction:")]
        private void detailAction(NSObject sender)
        {
            ViewModel.ShowDetailsCommand.Execute();
        }

        //  updateActionメソッド　更新ボタン押下イベントハンドラ
        [Action("updateAction:")]
        private void updateAction(NSObject sender)
        {
            ViewModel.UpdateCommand.Execute();
        }

        #endregion

        #region Outlets

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton checkBox { get; set; }

        [Outlet]
        NSButton detailButton { get; set; }

        [Outlet]
        NSImageView imageIcon { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTextField textMessage { get; set; }

        [Outlet]
        NSTextField textTitle { get; set; }

        [Outlet]
        NSButton updateButton { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (imageIcon != null)
            {
                imageIcon.Dispose();
                imageIcon = null;
            }

            if (textMessage != null)
            {
                textMessage.Dispose();
                textMessage = null;
            }

            if (textTitle != null)
            {
                textTitle.Dispose();
                textTitle = null;
            }

            if (checkBox != null)
            {
                checkBox.Dispose();
                checkBox = null;
            }

            if (detailButton != null)
            {
                detailButton.Dispose();
                detailButton = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (updateButton != null)
            {
                updateButton.Dispose();
                updateButton = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }
        }

        #endregion

	}
}
