/*
 * Runs the tiling settings dialog, where the user sets the output file name, tiling size, overlap
 * and weeding-box spacing while previewing the tiles. FileName, TilingSizeSelectedIndex and
 * AddWeedingBox are exported key-value properties that forward to the view model. The two numeric
 * controls use MvvmCross bindings instead. Each view model change, handled only between
 * ViewWillAppear and ViewWillDisappear, rebuilds the tiling-size pop-up, re-announces the exported
 * keys, decodes the thumbnail and reloads the tile preview. Ending file-name editing is always
 * deferred to the main thread and finishes by resetting the field from FileName.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Mac.DataSource;
using System.ComponentModel;
using RenveLor.Core.ViewModels;
using System.Linq;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Mac.Utils;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Mac.Views.Cell;
using RenveLor.Core.DisplayObjects;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Views.Base;
using RectangleF = CoreGraphics.CGRect;

namespace RenveLor.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    public partial class TilingSettingDialogViewController : ViewControllerBase
    {
        public TilingSettingDialogViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TilingSettingDialogViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public TilingSettingDialogViewController() : base("TilingSettingDialogView", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Assigns the view model before Initialize runs, so it is in place before any view setup
        /// reads ViewModel.
        /// </summary>
        public TilingSettingDialogViewController(TilingSettingDialogViewModel vm) : base("TilingSettingDialogView", NSBundle.MainBundle)
        {
            ViewModel = vm;

            Initialize();
        }

        void Initialize()
		{
		}

		protected override void InitializeViews()
		{
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;

            // Button titles come from the view model's button list. Index 0 is OK and index 1 is
            // Cancel, matching the entries the two handlers below send.
            buttonOK.Title = ViewModel.CommonButtonList[0].BaseDialogButtonTitle;
            buttonCancel.Title = ViewModel.CommonButtonList[1].BaseDialogButtonTitle;

            buttonOK.Activated += delegate
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
            };

            buttonCancel.Activated += delegate
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[1]);
            };

            // The data source keeps the view model itself and reads TiledFCMCollection on every
            // query, so ReloadData is enough to show a changed tile list.
            collectionViewMatPreviewer.DataSource = new TilingSettingCollectionDataSource(ViewModel);
            collectionViewMatPreviewer.CollectionViewLayout = new TilingSettingCollectionFlowLayout();

			
			// Changed enforces the length cap in TextFieldChanged. EditingEnded takes the deferred
			// path through RemoveFirstResponder, which ends with the field text reset to FileName.
			textFieldFileName.Changed += TextFieldChanged;
            textFieldFileName.EditingEnded += delegate 
            {
                RemoveFirstResponder();
            };
			TextFieldMaskView mask = new TextFieldMaskView();
			View.AddSubview(mask);
			mask.AddTarget(textFieldFileName);
		}

		public new TilingSettingDialogView View
        {
            get { return (TilingSettingDialogView)base.View; }
        }

		TilingSettingDialogViewModel ViewModel
        {
            get { return (TilingSettingDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title
		{
			get
			{
				return Resources.TITLE_TILING;
			}
		}

        public override void ViewWillAppear()
        {
            // The handler ignores both arguments, so calling it once with nulls syncs every
            // control to the current view model before the subscription starts.
            ViewModel_PropertyChanged(null, null);

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            base.ViewWillAppear();
        }

        public override void ViewWillDisappear()
        {
            // Pairs with the subscription in ViewWillAppear, so showing the dialog again does not
            // stack a second handler.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

            base.ViewWillDisappear();
        }

        /// <summary>
        /// Refreshes everything no matter which property changed. It rebuilds the tiling-size
        /// pop-up and raises Will/DidChange for each exported key so observers re-read them. It
        /// also redraws the thumbnail and preview and ends any text editing.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetTilingSizeCollection();

            this.WillChangeValue("TilingCutData");
            this.DidChangeValue("TilingCutData");

            this.WillChangeValue("FileName");
            this.DidChangeValue("FileName");

            this.WillChangeValue("AddWeedingBox");
            this.DidChangeValue("AddWeedingBox");

            // TilingThumbnail is base64 text and characters outside base64 are skipped when
            // decoding. A null thumbnail clears the image.
            imageViewThumbnail.Image = ViewModel.TilingThumbnail != null ? new NSImage(new NSData(ViewModel.TilingThumbnail, NSDataBase64DecodingOptions.IgnoreUnknownCharacters)) : null;

            collectionViewMatPreviewer.ReloadData();

			RemoveFirstResponderFromTextField();
        }

        private void SetTilingSizeCollection()
        {
            // The pop-up is rebuilt from each DisplayName, dropping nulls. Pop-up positions line
            // up with TilingSizeCollection indexes, which TilingSizeSelectedIndex relies on, only
            // while no DisplayName is null.
            popupButtonTilingsize.RemoveAllItems();

            popupButtonTilingsize.AddItems(ViewModel.TilingSizeCollection.Select(i => i.DisplayName).Where(i => i != null).ToArray());

            selectTilingSize();
            popupButtonTilingsize.SelectItem(TilingSizeSelectedIndex);
        }

        /// <summary>
        /// Sets nothing itself. It only raises the change notification so observers re-read
        /// TilingSizeSelectedIndex from the view model.
        /// </summary>
        public void selectTilingSize() {
            this.WillChangeValue("TilingSizeSelectedIndex");
            this.DidChangeValue("TilingSizeSelectedIndex");
        }

        [Export("LabelFileName")]
		public string LabelFileName
		{
			get
			{
				return Resources.LABEL_FILE_NAME;
			}
		}

        [Export("LabelTilingSize")]
        public string LabelTilingSize
        {
            get
            {
                return Resources.LABEL_TILING_SIZE;
            }
        }

        [Export("LabelOverlap")]
        public string LabelOverlap
        {
            get
            {
                return Resources.LABEL_OVERLAP;
            }
        }

        [Export("LabelWeedingBox")]
        public string LabelWeedingBox
        {
            get
            {
                return Resources.LABEL_WEEDING_BOX;
            }
        }

        [Export("LabelAddWeedingBox")]
        public string LabelAddWeedingBox
        {
            get
            {
                return Resources.CHECKBOX_ADD_WEEDING_BOX;
            }
        }

        [Export("LabelSpacing")]
        public string LabelSpacing
        {
            get
            {
                return Resources.LABEL_SPACING;
            }
        }

        /// <summary>
        /// The setter reads the name back after assigning it. If the view model kept a different
        /// value, a change notification is queued on the main thread so the field shows the kept
        /// value instead of the typed one.
        /// </summary>
        [Export("FileName")]
        public string FileName
        {
            get { return ViewModel.FileName; }
            set
            {
                ViewModel.FileName = value;
                if (ViewModel.FileName != value)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        this.WillChangeValue("FileName");
                        this.DidChangeValue("FileName");
                    });
                }
            }
        }

        /// <summary>
        /// Converts between a pop-up position and the view model's tiling size by indexing
        /// TilingSizeCollection. The getter yields -1 when SelectedTilingSize is not in the
        /// collection. The setter needs an index inside the collection.
        /// </summary>
        [Export("TilingSizeSelectedIndex")]
        public int TilingSizeSelectedIndex
        {
            get
            {
                return ViewModel.TilingSizeCollection.IndexOf(ViewModel.SelectedTilingSize);
            }
            set
            {
                ViewModel.SelectedTilingSize = ViewModel.TilingSizeCollection[value];
            }
        }

        [Export("AddWeedingBox")]
        public bool AddWeedingBox
        {
            get { return ViewModel.AddWeedingBox; }
            set { ViewModel.AddWeedingBox = value; }
        }

        /// <summary>
        /// Shows TiledFCMCollection as a single section with one item per entry. Each item comes
        /// from the "TilingSettingCollectionItemView" identifier and is filled through
        /// SetTileContent.
        /// </summary>
        private class TilingSettingCollectionDataSource : NSCollectionViewDataSource
        {
            TilingSettingDialogViewModel viewModel;
            public TilingSettingCollectionDataSource(TilingSettingDialogViewModel vm) : base()
            {
                viewModel = vm;
            }

            public override nint GetNumberOfSections(NSCollectionView collectionView)
            {
                return 1;
            }

            public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
            {
                return viewModel.TiledFCMCollection.Count;
            }

            public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
            {
                TilingSettingCollectionItemView item = collectionView.MakeItem(
                                                           "TilingSettingCollectionItemView", indexPath) as TilingSettingCollectionItemView;
                item.SetTileContent(viewModel.TiledFCMCollection[(int)indexPath.Item]);
                return item;
            }
        }

        /// <summary>
        /// Uses fixed 180 by 235 cells, 8 points between items and 12 between rows. Insets are 12
        /// at the top, left and right and 0 at the bottom.
        /// </summary>
        public class TilingSettingCollectionFlowLayout : LeftAlignFlowLayout
		{

			public TilingSettingCollectionFlowLayout() : base()
			{
                ItemSize = new CoreGraphics.CGSize(180, 235);
				MinimumInteritemSpacing =  8;
                MinimumLineSpacing = 12;
                SectionInset = new NSEdgeInsets(12, 12, 0, 12);
			}
		}

        /// <summary>
        /// Runs the base behaviour first and then the deferred EndEditing, so leaving the field
        /// also resets its text and reloads the preview.
        /// </summary>
        public override void RemoveFirstResponderFromTextField()
        {
            base.RemoveFirstResponderFromTextField();

            RemoveFirstResponder();
        }

		/// <summary>
		/// Queues EndEditing for a later main-thread pass instead of running it inside the current
		/// event, such as the EditingEnded handler.
		/// </summary>
		public void RemoveFirstResponder()
		{
			this.BeginInvokeOnMainThread(EndEditing);
		}

		/// <summary>
		/// Ends editing in the window, then overwrites the field with FileName, or an empty string
		/// when it is null, so the field shows what the view model holds.
		/// </summary>
		public void EndEditing()
		{
            View.Window?.EndEditingFor(textFieldFileName);
			textFieldFileName.StringValue = FileName ?? "";
            collectionViewMatPreviewer.ReloadData();
        }

		/// <summary>
		/// Caps the name at 20 characters by cutting the characters just typed before the caret.
		/// For example, with 22 characters and the caret at 22, hintIndex is 20. The result keeps
		/// the first 20 characters plus nothing after the caret, and the caret moves to 20. At
		/// exactly 20 characters nothing is removed. Only a capped text is pushed to FileName here.
		/// The sender must be an NSNotification whose Object is the field.
		/// </summary>
		public void TextFieldChanged(object sender, EventArgs args)
		{
			NSTextField textField = ((sender as NSNotification).Object) as NSTextField;
			string text = textField.StringValue ?? "";
			int maxChar = 20;
			if (text.Length >= maxChar)
			{
				int index = (int)textField.CurrentEditor.SelectedRange.Location;
				int hintIndex = index - (text.Length - maxChar);

				string s1 = text.Substring(0, hintIndex);
				string s2 = text.Substring(index, text.Length - index);
				textField.StringValue = s1 + s2;

				textField.CurrentEditor.SelectedRange = new Foundation.NSRange(hintIndex, 0);

                FileName = textField.StringValue;
			}
		}

        #region Binding

        /// <summary>
        /// The tiling-size pop-up is filled here as well as on every view model change.
        /// </summary>
        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<TilingSettingDialogViewController, TilingSettingDialogViewModel>();

            SetTilingSizeCollection();

            // The overlap control takes its value, range, step, unit and decimals from the view
            // model.
            numbericUpDownOverlap.Bind(set)
                .With(v => v.Value, _vm => _vm.Overlap)
                .With(v => v.MaxValue, _vm => _vm.OverlapMaxValue)
                .With(v => v.MinValue, _vm => _vm.OverlapMinValue)
                .With(v => v.Step, _vm => _vm.OverlapStep)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal);

            numbericUpDownOverlap.Delay = 600;

            // Spacing takes its own range and step but shares Unit and Decimal with overlap. It is
            // enabled only while AddWeedingBox is true.
            numberUpDownSpacing.Bind(set)
                .With(v => v.MaxValue, _vm => _vm.WeedingSpacingMaxValue)
                .With(v => v.MinValue, _vm => _vm.WeedingSpacingMinValue)
                .With(v => v.Step, _vm => _vm.WeedingSpacingStep)
                .With(v => v.Enabled, _vm => _vm.AddWeedingBox)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Value, _vm => _vm.WeedingSpacing);

            numberUpDownSpacing.Delay = 600;

            set.Apply();
        }

        /// <summary>
        /// Hands both numeric controls to the base class's InitializeTextFields hook.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<NumericUpDownView> InitializeTextFields()
        {
            return new NumericUpDownView[] { numbericUpDownOverlap, numberUpDownSpacing };
        }

        #endregion
    }
}
