/*
 * Shows a modal-style preview dialog: an image built from the view model's preview data, plus OK
 * and Cancel buttons. InitializeViews sets the button titles and sets OK's enabled state from the
 * first entry in the view model's CommonButtonList. Each button sends its matching list entry to
 * ButtonSelectedCommand, so the view model decides what happens on each choice. ViewDidLoad loads
 * the image after the base load has run.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;

using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Plugin.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    [Register("FcmPreviewtView")]
    public class FcmPreviewView : ViewBase
    {
        public FcmPreviewView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public FcmPreviewView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

		void ReleaseDesignerOutlets()
		{
		}
	}

    [Register("FcmPreviewViewController")]
    public class FcmPreviewViewController : ViewControllerBase
    {
        public FcmPreviewViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public FcmPreviewViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public FcmPreviewViewController()
            : base ("FcmPreviewView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

		/// <summary>
		/// Narrows the base ViewModel to FcmPreviewViewModel by a cast, so assigning any other view
		/// model type makes every read of this property throw.
		/// </summary>
		public new FcmPreviewViewModel ViewModel
		{
			get => (FcmPreviewViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}

		[Outlet]
		NSButton buttonCancel { get; set; }

		[Outlet]
		NSButton buttonOK { get; set; }

		[Outlet]
		NSImageView previewImage { get; set; }

		protected override void InitializeViews()
		{
			buttonOK.Title = Resources.BUTTON_TITLE_OK;
			buttonCancel.Title = Resources.BUTTON_TITLE_CANCEL;

			// The OK button's enabled state is read once here; later changes to
			// BaseDialogButtonIsEnabled are not mirrored, because SetBindings is empty.
			buttonOK.Enabled = ViewModel.CommonButtonList[0].BaseDialogButtonIsEnabled;

			// Entry 0 of CommonButtonList stands for OK and entry 1 for Cancel, so the list must
			// hold at least two entries in that order.
			buttonOK.Activated += (sender, e) => ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
			buttonCancel.Activated += (sender, e) => ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[1]);
		}

		protected override void SetBindings()
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// The preview data is wrapped in NSData and decoded into an NSImage; the view model
			// must supply the data before the view loads.
			previewImage.Image = new NSImage(new NSData(ViewModel.PreviewImageData, 0));
		}

		void ReleaseDesignerOutlets()
		{
			if (buttonCancel != null)
			{
				buttonCancel.Dispose();
				buttonCancel = null;
			}
			if (buttonOK != null)
			{
				buttonOK.Dispose();
				buttonOK = null;
			}
			if (previewImage != null)
			{
				previewImage.Dispose();
				previewImage = null;
			}
		}
	}
}
