/*
 * Shows one entry per trace type in a collection view and passes the index of the chosen type back
 * through a callback. ViewDidLoad sizes the view to fit the list, registers the item class, then
 * attaches a data source and a delegate. The data source builds each item from
 * TraceTypeCollection, and the delegate sends the selected index to the callback. A separate
 * popover delegate runs an action when the popover closes.
 */
using AppKit;
using CoreGraphics;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Cell;
using Foundation;
using System;

namespace RenveLor.Mac.Views
{
    public class ImageTraceOptionPopoverDelegate : NSPopoverDelegate
    {
        Action onClose;
        public ImageTraceOptionPopoverDelegate(Action act)
            : base()
        {
            onClose = act;
        }   
        public override void WillClose(NSNotification notification)
        {
            // The close action is optional; a null one is skipped.
            onClose?.Invoke();
        }
    }

    [Register("ImageTraceOptionView")]
    public class ImageTraceOptionView : NSView
    {
        public ImageTraceOptionView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageTraceOptionView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }
    }

    [Register("ImageTraceOptionViewController")]
    public class ImageTraceOptionViewController : NSViewController
    {
        /// <summary>
        /// ViewDidLoad reads this, so only the constructor that takes a view model prepares the
        /// controller for loading.
        /// </summary>
        public ImageTraceDialogViewModel viewModel { get; set; }
        private Action<int> onSelectedOption;

        public ImageTraceOptionViewController(ImageTraceDialogViewModel vm, Action<int> selectedAction)
            : base("ImageTraceOptionView", NSBundle.MainBundle)
        {
            viewModel = vm;
            onSelectedOption = selectedAction;
            Initialize();
        }

        public ImageTraceOptionViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageTraceOptionViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public ImageTraceOptionViewController() : base("ImageTraceOptionView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public new ImageTraceOptionView View
        {
            get { return (ImageTraceOptionView)base.View; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Each option is 84 points tall, plus 8 points of padding at the top and at the
            // bottom. For example, 3 options give 84 × 3 + 16 = 268, so the view is 320 by 268.
            View.SetFrameSize(new CGSize(320, 84 * viewModel.TraceTypeCollection.Count + 8 * 2));

            // This identifier must match the one passed to MakeItem in GetItem.
            collectionOption.RegisterClassForItem(typeof(ImageTraceOptionItemController), "ImageTraceOptionItem");
            collectionOption.DataSource = new OptionDataSource(viewModel);
            collectionOption.Delegate = new OptionDelegate(onSelectedOption);

            collectionOption.ReloadData();
        }

        #region -- Designer Outlets --
        [Outlet]
        private NSCollectionView collectionOption { get; set; }
        #endregion

        private void ReleaseDesignerOutlets()
        {
            if (collectionOption != null)
            {
                collectionOption.Dispose();
                collectionOption = null;
            }
        }

        public class OptionDataSource : NSCollectionViewDataSource
        {
            ImageTraceDialogViewModel viewModel;
            public OptionDataSource(ImageTraceDialogViewModel vm)
                : base()
            {
                viewModel = vm;
            }
            public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
            {
                var ctrl = collectionView.MakeItem("ImageTraceOptionItem", indexPath) as ImageTraceOptionItemController;
                // ImagePath is used as the name of an image resource.
                ctrl.Image = NSImage.ImageNamed(viewModel.TraceTypeCollection[(int)indexPath.Item].ImagePath);
                ctrl.OptionTitle = viewModel.TraceTypeCollection[(int)indexPath.Item].DisplayName;
                ctrl.OptionDetail = viewModel.TraceTypeCollection[(int)indexPath.Item].DisplayDescription;
                return ctrl;
            }

            /// <summary>
            /// The section is ignored, so every section reports the full option count.
            /// </summary>
            public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
            {
                return viewModel.TraceTypeCollection.Count;
            }
        }

        public class OptionDelegate : NSCollectionViewDelegate
        {
            Action<int> onSelectedOption;
            public OptionDelegate(Action<int> action) : base()
            {
                this.onSelectedOption = action;
            }

            public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
            {
                // Only the first element of the selected set is reported, as an item index into
                // TraceTypeCollection.
                onSelectedOption?.Invoke((int)indexPaths.ToArray<NSIndexPath>()[0].Item);
            }
        }
    }
}
