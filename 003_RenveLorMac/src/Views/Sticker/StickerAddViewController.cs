/*
 * Controls a two-step sticker dialog. The view model supplies the button titles, the templates
 * grouped by category, the fonts and the step state. The controller exposes these as
 * key-value-observing properties bound in the nib. Any view model property change re-announces
 * those properties, renames the Next button, rebuilds the style popup, and for a template change
 * refreshes the preview. Picking a cell in the collection view sets SelectedTemplate on the view
 * model, and the view model's notification then drives the preview update. The text field is
 * capped at 50 characters.
 */
using System;
using System.Linq;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Views.Base;
using RenveLor.Core.ViewModels.Sticker;
using RenveLor.Mac.Utils;
using AppKit;
using Foundation;
using RenveLor.Resources.Strings;
using RenveLor.Mac.DataSource;
using RenveLor.Mac.Views.Cell;
using CoreGraphics;

namespace RenveLor.Mac.Views.Sticker
{
    using Resources = RenveLor.Resources.Strings.Resources;
    [Register ("StickerAddViewController")]
    public class StickerAddViewController : ViewControllerBase
    {
        public StickerAddViewController(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerAddViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public StickerAddViewController() : base("StickerAddView", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void InitializeViews()
        {
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // CommonButtonList must hold at least three entries; indexes 0, 1 and 2 map to Cancel,
            // Back and Next for both titles and commands.
            buttonCancel.Title = ViewModel.CommonButtonList[0].BaseDialogButtonTitle;
            buttonBack.Title = ViewModel.CommonButtonList[1].BaseDialogButtonTitle;
            buttonNext.Title = ViewModel.CommonButtonList[2].BaseDialogButtonTitle;
            buttonCancel.Activated += (object sender, EventArgs e) => { ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]); };
            buttonBack.Activated += (object sender, EventArgs e) => { ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[1]); };
            buttonNext.Activated += (object sender, EventArgs e) => { ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[2]); };
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each will and did change pair makes bindings reread the exported property, whatever
            // property the view model actually changed.
            this.WillChangeValue(new NSString("StepDescription"));
            this.DidChangeValue(new NSString("StepDescription"));
            this.WillChangeValue(new NSString("IsStep1"));
            this.DidChangeValue(new NSString("IsStep1"));
            this.WillChangeValue(new NSString("IsStep2"));
            this.DidChangeValue(new NSString("IsStep2"));
            this.WillChangeValue(new NSString("Text"));
            this.DidChangeValue(new NSString("Text"));
            this.WillChangeValue(new NSString("FontSelectedIndex"));
            this.DidChangeValue(new NSString("FontSelectedIndex"));
            // An empty property name is the INotifyPropertyChanged signal that every property
            // changed, so the preview is also rebuilt then.
            if (e.PropertyName == "SelectedTemplate" || e.PropertyName == "")
            {
                // stickerTemplateView is created in ViewDidLoad, so this branch depends on that
                // having run.
                stickerTemplateView.TemplateData = ViewModel.SelectedTemplate;
                stickerTemplateView.ScaleView();
                templateView.Display();
            }
            // The Next title is reread on every change, so it follows whatever the view model
            // currently reports at index 2.
            buttonNext.Title = ViewModel.CommonButtonList[2].BaseDialogButtonTitle;
            updatePopupStyleItems();
        }

        protected override void SetBindings()
        {
            // The font list is filled before FontSelectedIndex is announced and selected, so the
            // index refers to items that already exist.
            PropertyViewUtil.MakeFontList(popupFont, ViewModel.FontCollection);
            selectFont();
            popupFont.SelectItem(FontSelectedIndex);
            // The menu delegate applies per-item font styling to the font popup's menu.
            popupFont.Menu.Delegate = new PopupMenuDelegate(popupFont, PropertyViewUtil.ApplyFontMenuItemStyle);
            updatePopupStyleItems();
        }

        public void updatePopupStyleItems()
        {
            // The popup is rebuilt from scratch each time, since the style list depends on the
            // selected font; null display names are skipped.
            popupStyle.RemoveAllItems();
            popupStyle.AddItems(ViewModel.FontStyleCollection.Select(i => i.DisplayName).Where(i => i != null).ToArray());
            selectFontStyle();
            // StyleSelectedIndex is -1 when the selected style is not in the collection, and an
            // index of -1 leaves the popup with no selected item.
            popupStyle.SelectItem(StyleSelectedIndex);
        }

        /// <summary>
        /// Makes bindings reread FontSelectedIndex without changing the view model.
        /// </summary>
        public void selectFont()
        {
            this.WillChangeValue("FontSelectedIndex");
            this.DidChangeValue("FontSelectedIndex");
        }

        /// <summary>
        /// Makes bindings reread StyleSelectedIndex without changing the view model.
        /// </summary>
        public void selectFontStyle()
        {
            this.WillChangeValue("StyleSelectedIndex");
            this.DidChangeValue("StyleSelectedIndex");
        }

        new public StickerAddView View {
            get { return (StickerAddView)base.View; }
        }

        new public StickerAddViewModel ViewModel {
            get { return (StickerAddViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title {
            get { return Resources.TITLE_STICKER; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The delegate and data source each hold the view model, so selection and item lookup
            // read the same template collection.
            collectionSticker.Delegate = new StickerCollectionDelegate(ViewModel);
            collectionSticker.DataSource = new StickerCollectionDataSource(ViewModel);
            collectionSticker.CollectionViewLayout = new StickerFlowLayout();
            textContent.Changed += TextFieldChanged;
            // The preview view starts with the current template and lives inside the templateView
            // container.
            stickerTemplateView = new StickerTemplateView(ViewModel.SelectedTemplate);
            templateView.AddSubview(stickerTemplateView);
            stickerTemplateView.ScaleView();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Reloads so the cells match the template collection each time the view appears.
            collectionSticker.ReloadData();
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            // Builds a separate template view for the selected template only to call
            // UpdateOutputImage; it is never added to the view hierarchy.
            new StickerTemplateView(ViewModel.SelectedTemplate).UpdateOutputImage();
        }

        public StickerTemplateView stickerTemplateView { get; set; }

        /// <summary>
        /// Keeps the text at most 50 characters by deleting the characters just before the caret,
        /// which are the ones just typed.
        /// </summary>
        public void TextFieldChanged(object sender, EventArgs args) {
            NSTextField textField = 
                ((sender as Foundation.NSNotification).Object as NSTextField);
            string content = textField.StringValue ?? "";
            if (content.Length >= 50) {
                int pos = (int)textField.CurrentEditor.SelectedRange.Location;
                // Example: 53 characters with the caret at 10 give before = 10 − 3 = 7, so
                // characters 7 to 9 are removed and the caret returns to 7, leaving 50.
                int before = pos - (content.Length - 50);
                var contentLeft = content.Substring(0, before);
                var contentRight = content.Substring(pos, content.Length - pos);
                textField.StringValue = contentLeft + contentRight;
                textField.CurrentEditor.SelectedRange = new NSRange(before, 0);
                // The trimmed value is pushed to the view model here; at exactly 50 characters
                // nothing is removed, but the value is still assigned.
                Text = textField.StringValue;
            }
        }

        [Export("StepDescription")]
        public string StepDescription {
            get { return ViewModel.StepDescription; }
        }

        [Export("IsStep1")]
        public Boolean IsStep1 {
            get { return ViewModel.IsStep1; }
        }

        [Export("IsStep2")]
        public Boolean IsStep2 {
            get { return ViewModel.IsStep2; }
        }

        [Export("TextTitle")]
        public string TextTitle {
            get { return Resources.TITLE_TEXT; }
        }

        [Export("LabelFont")]
        public string LabelFont {
            get { return Resources.LABEL_FONT; }
        }

        [Export("LabelStyle")]
        public string LabelStyle {
            get { return Resources.LABEL_STYLE; }
        }

        [Export("Text")]
        public string Text {
            get { return ViewModel.Text; }
            // Null from the text field is stored as an empty string.
            set { ViewModel.Text = value ?? ""; }
        }

        [Export("FontSelectedIndex")]
        public int FontSelectedIndex {
            // Returns -1 when the selected family is not in FontCollection.
            get { return ViewModel.FontCollection.IndexOf(ViewModel.SelectedFontFamily); }
            // The setter needs a valid index into FontCollection.
            set { ViewModel.SelectedFontFamily = ViewModel.FontCollection[value]; }
        }

        [Export("StyleSelectedIndex")]
        public int StyleSelectedIndex {
            get { return ViewModel.FontStyleCollection.IndexOf(ViewModel.SelectedFontStyle); }
            // The setter needs a valid index into FontStyleCollection.
            set { ViewModel.SelectedFontStyle = ViewModel.FontStyleCollection[value]; }
        }

        [Export ("ToolTipFont")]
        public string ToolTipFont
        {
            get { return Resources.TOOLTIP_TEXT_FONT; }
        }

        [Export ("ToolTipStyle")]
        public string ToolTipStyle
        {
            get { return Resources.TOOLTIP_TEXT_STYLE; }
        }

        [Outlet]
        NSButton buttonBack { get; set; }

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonNext { get; set; }

        [Outlet]
        NSCollectionView collectionSticker { get; set; }

        [Outlet]
        NSPopUpButton popupFont { get; set; }

        [Outlet]
        NSPopUpButton popupStyle { get; set; }

        [Outlet]
        NSScrollView step1View { get; set; }

        [Outlet]
        NSView step2View { get; set; }

        [Outlet]
        NSView templateView { get; set; }

        [Outlet]
        NSTextField textContent { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonBack != null) {
                buttonBack.Dispose();
                buttonBack = null;
            }

            if (buttonCancel != null) {
                buttonCancel.Dispose();
                buttonCancel = null;
            }

            if (buttonNext != null) {
                buttonNext.Dispose();
                buttonNext = null;
            }

            if (collectionSticker != null) {
                collectionSticker.Dispose();
                collectionSticker = null;
            }

            if (popupFont != null) {
                popupFont.Dispose();
                popupFont = null;
            }

            if (popupStyle != null) {
                popupStyle.Dispose();
                popupStyle = null;
            }

            if (step1View != null) {
                step1View.Dispose();
                step1View = null;
            }

            if (step2View != null) {
                step2View.Dispose();
                step2View = null;
            }

            if (templateView != null) {
                templateView.Dispose();
                templateView = null;
            }

            if (textContent != null) {
                textContent.Dispose();
                textContent = null;
            }
        }

        /// <summary>
        /// Maps a collection-view selection to the view model's SelectedTemplate; the view model's
        /// change notification then updates the preview.
        /// </summary>
        private class StickerCollectionDelegate : NSCollectionViewDelegate
        {
            private StickerAddViewModel viewModel;
            public StickerCollectionDelegate(StickerAddViewModel vm)
            {
                viewModel = vm;
            }
            public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
            {
                // Takes the first index path from the set, so with several selected only one of
                // them is used.
                var IndexPath = (NSIndexPath)indexPaths.First();
                // Section indexes the category list and Item indexes that category's templates,
                // the same mapping the data source uses.
                viewModel.SelectedTemplate = viewModel.StickerTemplateCollection[(int)IndexPath.Section].Templates[(int)IndexPath.Item];
            }
        }

        /// <summary>
        /// Presents StickerTemplateCollection as one section per category, with that category's
        /// templates as its items.
        /// </summary>
        private class StickerCollectionDataSource : NSCollectionViewDataSource
        {
            private StickerAddViewModel viewModel;
            public StickerCollectionDataSource(StickerAddViewModel vm)
            {
                viewModel = vm;
            }

            public override nint GetNumberOfSections(NSCollectionView collectionView)
            {
                return viewModel.StickerTemplateCollection.Count;
            }

            public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
            {
                return viewModel.StickerTemplateCollection[(int)section].Templates.Count;
            }

            public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
            {
                var Data = viewModel.StickerTemplateCollection[(int)indexPath.Section].Templates[(int)indexPath.Item];
                // The item's view must be a StickerCollectionItem; it receives the template to
                // draw.
                var cell = collectionView.MakeItem("StickerCollectionItemView", indexPath);
                var DummyTemplateView = (cell.View as StickerCollectionItem);
                DummyTemplateView.SetTemplate(Data);
                return cell;
            }

            public override NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath)
            {
                // A header shows the category name in the subtitle colour and sets its top
                // constraint to 2; a footer sets its top constraint to 1; any other kind gets
                // null.
                if(kind == NSCollectionElementKind.SectionHeader)
                {
                    ShapeHeaderView HeaderView = collectionView.MakeSupplementaryView(kind, "ShapeHeaderView", indexPath) as ShapeHeaderView;
                    HeaderView.SetTitle(viewModel.StickerTemplateCollection[(int)indexPath.Section].Category);
                    HeaderView.SetTextColor(ColorUtil.ConvertNSColorFromString(RenveLor.Resources.Controls.Colors.TextSubTitleColor));
                    // The view must have a constraint on its Top attribute, since its Constant is
                    // set without a check.
                    var TopMargin = HeaderView.Constraints.FirstOrDefault(c => c.FirstAttribute == NSLayoutAttribute.Top);
                    TopMargin.Constant = 2;

                    return HeaderView;
                }
                if(kind == NSCollectionElementKind.SectionFooter)
                {
                    ShapeFooterView FooterView = collectionView.MakeSupplementaryView(kind, "ShapeFooterView", indexPath) as ShapeFooterView;
                    var TopMargin = FooterView.Constraints.FirstOrDefault(c => c.FirstAttribute == NSLayoutAttribute.Top);
                    TopMargin.Constant = 1;
                    return FooterView;
                }
                return null;
            }
        }

        /// <summary>
        /// Lays out 72×72 cells with no gaps and a 1-point inset on every side, with headers 30
        /// points high and footers 20 points high.
        /// </summary>
        public class StickerFlowLayout : LeftAlignFlowLayout
        {
            public StickerFlowLayout ()
            {
                ItemSize = new CGSize(72, 72);
                MinimumInteritemSpacing = 0;
                MinimumLineSpacing = 0;
                SectionInset = new NSEdgeInsets(1, 1, 1, 1);
                HeaderReferenceSize = new CGSize(0, 30);
                FooterReferenceSize = new CGSize(0, 20);
            }
        }
    }
}
