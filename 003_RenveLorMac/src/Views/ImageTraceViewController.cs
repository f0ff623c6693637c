/*
 * Runs the macOS side of an image trace dialog by connecting nib outlets to an MvvmCross view
 * model of type ImageTraceDialogViewModel. SetBindings ties labels, buttons, checkboxes and the
 * color count control to view model properties and commands. InitializeViews fills in localized
 * text, builds both popup menus from view model collections, hands the canvas view model a factory
 * for its canvas manager, and subscribes to PropertyChanged. Exported key-value properties (the
 * trace type index, the smoothness index, four tool images and IsSelectVisible) let the nib bind
 * by key. On every view model change, updateCommandImageName swaps the tool image names inside
 * WillChangeValue/DidChangeValue pairs so those bindings refresh, until ViewDidDisappear
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Converters;
using RenveLor.Mac.Views.CustomControl;
using Strings = RenveLor.Resources.Strings.Resources;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Canvas;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Mac.Views {

    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, which is how the nib and
    /// the exported keys below find it.
    /// </summary>
    [Register("ImageTraceViewController")]
    public class ImageTraceViewController : RenveLor.Mac.Views.Base.ViewControllerBase {
    
        /// <summary>
        /// Used by the runtime to wrap an existing native instance; like the other two
        /// constructors, it ends by calling Initialize.
        /// </summary>
        public ImageTraceViewController(nint handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Called when the controller is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public ImageTraceViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the controller's view from the "ImageTraceView" nib in the main bundle.
        /// </summary>
        public ImageTraceViewController() : base("ImageTraceView", NSBundle.MainBundle)
        {
            Initialize();
        }

        //--------------------------------------------------
        //既設スワップ用
        string _cropImageName = "ic_stroke_crop";
        /// <summary>
        /// These names are what the exported CropImage, ReduceImage, AddImage and EraserImage
        /// properties load. updateCommandImageName switches each one between its plain name and its
        /// "_clicked" name.
        /// </summary>
        string _reduceImageName = "ic_stroke_reduce";
        string _addImageName = "ic_stroke_increase";
        string _eraseImageName = "ic_stroke_erase";
        //--------------------------------------------------

        #region -----Public Methods / Variables-----

        [Export("TraceTypeSelectedIndex")]
        public int TraceTypeSelectedIndex
        {
            // IndexOf returns -1 when SelectedTraceType is not in TraceTypeCollection, so a popup
            // bound to this key would then show no selection.
            get { return ViewModel.TraceTypeCollection.IndexOf(ViewModel.SelectedTraceType); }
            set
            {
                // Runs first, so focus leaves any text field before the trace type changes.
                RemoveFirstResponderFromTextField();

				// value is a popup item index. It maps onto the collection because
				// BindingPopupOptions adds exactly one item per entry, in collection order. An
				// index outside the collection throws from the indexer.
				ViewModel.SelectedTraceType = ViewModel.TraceTypeCollection[value];

				// After the selection is stored, the view model is told the options changed; the
				// command gets a null parameter.
				ViewModel.TracingOptionsSelectedCommand.Execute (null);
            }
        }


        /// <summary>
        /// Hides the base View with a typed cast, which throws InvalidCastException if the loaded
        /// view is not an ImageTraceView.
        /// </summary>
        public new ImageTraceView View => (ImageTraceView)base.View;
        /// <summary>
        /// Typed wrapper over the base ViewModel. The getter casts and the setter stores straight
        /// into the base property.
        /// </summary>
        public new ImageTraceDialogViewModel ViewModel {
            get { return (ImageTraceDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title => Strings.TITLE_IMAGE_TRACE;

        #endregion

        #region -----Protected Methods-----

        /// <summary>
        /// Collects every binding in one set; none takes effect until Apply runs at the end.
        /// </summary>
        protected override void SetBindings()
        {
            var bindSet = this.CreateBindingSet<ImageTraceViewController, ImageTraceDialogViewModel>();
            //一覧表示ファイル名
            bindSet.Bind(labelFileName).For(v => v.StringValue).To(vm => vm.ImageFileName);
            // The tooltip shows the same file name as the label text.
            bindSet.Bind(labelFileName).For(v => v.ToolTip).To(vm => vm.ImageFileName);
            //画像選択ボタン
            bindSet.Bind(buttonSelectFile).For(v => v.Enabled).To(vm => vm.FileSelectButtonCommand.Executable);
            //イメージデータ幅
            bindSet.Bind(labelWidthValue).For(v => v.StringValue).To(vm => vm.ImageTraceCanvasViewModel.SelectedImageWidthWithUnit);
            //イメージデータ高さ
            bindSet.Bind(labelHeightValue).For(v => v.StringValue).To(vm => vm.ImageTraceCanvasViewModel.SelectedImageHeightWithUnit);
            //背景含有するCheckBox
            bindSet.Bind(checkBoxBackground).For(v => v.State).To(vm => vm.ShouldIncludeBackground);
            //選択UIのみ入力時は無効になる
            bindSet.Bind(checkBoxBackground).For(v => v.Hidden).To(vm => vm.CheckBoxIncludeBackgroundIsEnable).WithConversion(new InvertBoolConverter());
            //全削除ボタン
            bindSet.Bind(buttonDeleteAll).For("Activated").To(vm => vm.AllClearCommand);
            //切り取りボタン
            bindSet.Bind(buttonCrop).For("Activated").To(vm => vm.CropCommand);
            //追加ボタン
            bindSet.Bind(buttonAdd).For("Activated").To(vm => vm.AddDrawCommand);
            //消しゴムボタン
            bindSet.Bind(buttonErase).For("Activated").To(vm => vm.EraserCommand);
            //縮小ボタン
            bindSet.Bind(buttonReduce).For("Activated").To(vm => vm.DeleteDrawCommand);
            //全削除ボタン
            bindSet.Bind(buttonDeleteAll).For(v => v.Enabled).To(vm => vm.AllClearCommand.Executable);
            //切り取りボタン
            bindSet.Bind(buttonCrop).For(v => v.Enabled).To(vm => vm.CropCommand.Executable);
            //追加ボタン
            bindSet.Bind(buttonAdd).For(v => v.Enabled).To(vm => vm.AddDrawCommand.Executable);
            //消しゴムボタン
            bindSet.Bind(buttonErase).For(v => v.Enabled).To(vm => vm.EraserCommand.Executable);
            //縮小ボタン
            bindSet.Bind(buttonReduce).For(v => v.Enabled).To(vm => vm.DeleteDrawCommand.Executable);
            //線のなめらかさボタン
            bindSet.Bind(popupButtonEITSmoothness).For(v => v.Enabled).To(vm => vm.TraceOutsideEdgeEnabled);
            //線画外側をトレースするチェック
            bindSet.Bind(checkBoxEITOutsideEdge).For(v => v.Enabled).To(vm => vm.TraceOutsideEdgeEnabled);
            // The outside-edge checkbox binds its enabled state and its checked state to two
            // separate view model properties.
            bindSet.Bind(checkBoxEITOutsideEdge).For(v => v.State).To(vm => vm.TraceOutsideEdge);
            //拡大縮小
            bindSet.Bind(buttonZoomIn).For("Activated").To(vm => vm.ZoomInCommand);
            // Zoom buttons are bound by the "Activated" event name, so a click executes the
            // command directly.
            bindSet.Bind(buttonZoomOut).For("Activated").To(vm => vm.ZoomOutCommand);
            //OKボタンタイトル
            bindSet.Bind(buttonOK).For(v => v.Title).To(vm => vm.OKPreviewButtonTitle);
            //EITのスタックビューとLITのスタックビューの表示切り替え
            bindSet.Bind(stackViewEIT).For(v => v.Hidden).To(vm => vm.IsEitSelected).WithConversion(new InvertBoolConverter());
            // stackViewEIT is hidden when IsEitSelected is false (through the inverter), and
            // stackViewNIT when it is true, so only one option panel shows at a time.
            bindSet.Bind(stackViewNIT).For(v => v.Hidden).To(vm => vm.IsEitSelected);

            // The paste-image checkbox takes its state and its enabled flag from two different
            // view model properties.
            bindSet.Bind(checkBoxPasteImage).For(v => v.State).To(vm => vm.ShouldPasteBackgroundImage);
            bindSet.Bind(checkBoxPasteImage).For(v => v.Enabled).To(vm => vm.PasteBackgroundImageEnabled);

            // The numeric control has its own Bind helper that chains value, maximum and minimum
            // onto the same binding set.
            numericUpDownColorNum.Bind(bindSet)
                                 .With(v => v.Value, vm => vm.SelectedColorCount)
                                 .With(v => v.MaxValue, vm => vm.ColorCountMaxValue)
                                 .With(v => v.MinValue, vm => vm.ColorCountMinValue);

            // Activates every binding declared above.
            bindSet.Apply();
        }

        /// <summary>
        /// Hands the base class the numeric fields it manages; here that is only the color count
        /// control.
        /// </summary>
        protected override IEnumerable<NumericUpDownView> InitializeTextFields()
        {
            return new NumericUpDownView[]{ numericUpDownColorNum };
        }

        #endregion

        #region -----Private Methods-----

        /// <summary>
        /// Action the nib connects to the file select button.
        /// </summary>
        [Action("OnClickFileSelect:")]
        void OnClickFileSelect(NSObject sender)
        {
            RemoveFirstResponderFromTextField();

            // Runs the command on the main thread, after the text field focus has been cleared.
            InvokeOnMainThread(() => ViewModel.FileSelectButtonCommand.Execute());
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Views are filled in after the ViewModel is set, since nearly every step reads it. The
        /// steps are localized strings, layer backing, event handlers, both popup menus, the canvas
        /// manager factory and finally the PropertyChanged subscription.
        /// </summary>
        protected override void InitializeViews()
        {
            labelChooseImage.StringValue = Strings.TEXT_CHOOSE_IMAGE;
            buttonSelectFile.Title = Strings.BUTTON_TITLE_IMAGE_TRACE_CHOOSE_FILE;
            labelTrimming.StringValue = Strings.TEXT_CROP_SIZE;
            labelWidth.StringValue = Strings.LABEL_WIDTH;
            labelHeight.StringValue = Strings.LABEL_HEIGHT;
            labelOption.StringValue = Strings.LABEL_IMAGE_TRACE_METHOD;
            labelDetailOption.StringValue = Strings.LABEL_IMAGE_TRACE_OPTION;
            labelColorNum.StringValue = Strings.LABEL_IMAGE_TRACE_OPTION_COLOR;
            checkBoxBackground.Title = Strings.LABEL_IMAGE_TRACE_OPTION_BACKGROUND_INCLUDE;
            buttonSelectFile.ToolTip = Strings.TOOLTIP_IMAGE_TRACE_LOCAL_BUTTON;
            numericUpDownColorNum.ToolTip = Strings.TOOLTIP_IMAGE_TRACE_OPTION_COLOR;
            checkBoxBackground.ToolTip = Strings.TOOLTIP_IMAGE_TRACE_OPTION_BACKGROUND_INCLUDE;
            labelEITArea.StringValue = Strings.LABEL_IMAGE_TRACE_EIT_RANGE;
            labelEITOption.StringValue = Strings.LABEL_IMAGE_TRACE_EIT_OPTION;
            labelEITSmoothness.StringValue = Strings.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS;
            checkBoxEITOutsideEdge.Title = Strings.LABEL_IMAGE_TRACE_EIT_OPTION_OUTSIDE_AREA;
            buttonCrop.ToolTip = Strings.TOOLTIP_EIT_CROP;
            buttonAdd.ToolTip = Strings.TOOLTIP_EIT_INCREASE_PEN;
            buttonReduce.ToolTip = Strings.TOOLTIP_EIT_REDUCE_PEN;
            buttonErase.ToolTip = Strings.TOOLTIP_EIT_CLEAR_LINE;
            buttonDeleteAll.ToolTip = Strings.TOOLTIP_EIT_ALL_CLEAR_LINE;
            buttonVisible.ToolTip = Strings.TOOLTIP_EIT_SHOW_ONLY_PREVIEW;
            popupButtonEITSmoothness.ToolTip = Strings.TOOLTIP_EIT_SMOOTHNESS;
            labelPasteImage.StringValue = Strings.LABEL_IMAGE_TRACE_OPTION_PASTE_IMAGE;
            buttonDeleteAll.WantsLayer = true;
            buttonZoomIn.WantsLayer = true;
            buttonZoomOut.WantsLayer = true;
            buttonZoomIn.ToolTip = Strings.TOOLTIP_IMAGE_TRACE_ZOOM_IN;
            buttonZoomOut.ToolTip = Strings.TOOLTIP_IMAGE_TRACE_ZOOM_OUT;
            buttonPreview.Title = Strings.BUTTON_TITLE_PREVIEW;
            buttonCancel.Title = Strings.BUTTON_TITLE_CANCEL;
            // The label color is chosen once, from PasteBackgroundImageEnabled as it stands at
            // this point.
            labelPasteImage.TextColor = ViewModel.PasteBackgroundImageEnabled
                                                ? NSColor.ControlText
                                                : NSColor.DisabledControlText;

            // OK and Cancel call their commands from event handlers instead of through the binding
            // set.
            buttonOK.Activated += (sender, e) => {
                ViewModel.OKPreviewCommand.Execute();
            };

            buttonCancel.Activated += (sender, e) => {
                ViewModel.CancelCommand.Execute();
            };

            // The smoothness popup is rebuilt with one plain item per smoothing level, in
            // collection order, which is what SelectedIndexEITSmoothness depends on.
            popupButtonEITSmoothness.RemoveAllItems();
            foreach (var item in ViewModel.SmoothingLevelCollection)
            {
                var menuItem = new NSMenuItem();
                menuItem.Title = item.DisplayName;
                popupButtonEITSmoothness.Menu.AddItem(menuItem);
            }

            // Builds the trace type popup and selects the current type.
            BindingPopupOptions();

            // The factory is assigned before ViewLoadedCommand runs, so it is already in place if
            // that command asks for a manager.
            ViewModel.ImageTraceCanvasViewModel.CreateManager = loadedAction;
            ViewModel.ImageTraceCanvasViewModel.ViewLoadedCommand.Execute();

            // Subscribed last, after the views are built. ViewDidDisappear removes this handler.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Rebuilds the trace type popup, one item per entry in TraceTypeCollection. Each title is
        /// a bold name, a short blank line and a regular-weight description, and each item also
        /// gets an icon.
        /// </summary>
        void BindingPopupOptions()
        {
            popupOption.RemoveAllItems();
            foreach (var item in ViewModel.TraceTypeCollection)
            {
                var menuItem = new NSMenuItem();
                // Both texts are wrapped to a width of 186 using the bold 13-point font as the
                // measure.
                var displayName = new NSMutableAttributedString(CommonUtil.SimpleWordWrap(item.DisplayName, NSFont.BoldSystemFontOfSize(13), 186));
                displayName.AddAttribute(NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(13), new NSRange(0, displayName.Length));

                var displayDescription = new NSMutableAttributedString(CommonUtil.SimpleWordWrap(item.DisplayDescription, NSFont.BoldSystemFontOfSize(13), 186));
                // The description text is then drawn in the regular 13-point font.
                displayDescription.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(13), new NSRange(0, displayDescription.Length));

                // 改行だけ別アトリビュートにする
                var lineBreakAdjust = new NSMutableAttributedString(Environment.NewLine + Environment.NewLine);
                // The string holds two newlines on macOS, where Environment.NewLine is "\n". Range
                // (1,1) covers only the second one, so the blank line between name and description
                // is drawn at 6 points instead of full height.
                lineBreakAdjust.AddAttribute(NSStringAttributeKey.Font, NSFont.SystemFontOfSize(6), new NSRange(1, 1));

                displayName.Append(lineBreakAdjust);
                displayName.Append(displayDescription);

                var paraStyle = new NSMutableParagraphStyle();
                paraStyle.Alignment = popupOption.Alignment;
                // One paragraph style matching the popup's alignment is applied across the whole
                // combined title.
                displayName.AddAttribute(NSStringAttributeKey.ParagraphStyle, paraStyle, new NSRange(0, displayName.Length));

                menuItem.AttributedTitle = displayName;
                // ImagePath is used as an image name looked up in the app's resources.
                menuItem.Image = NSImage.ImageNamed(item.ImagePath);
                popupOption.Menu.AddItem(menuItem);
            }

            // Reselects the current type after rebuilding, since RemoveAllItems clears the
            // selection.
            popupOption.SelectItem(TraceTypeSelectedIndex);
        }

        /// <summary>
        /// Factory assigned to CreateManager. It builds a canvas manager on canvasView with a 50 ×
        /// 40 millimetre size and the Image manager type, and returns it right away.
        /// </summary>
        private Manager loadedAction()
        {
            var manager = ViewModel.ImageTraceCanvasViewModel.AddNewManager(
                new CanvasCreator(canvasView),
                new DependencyInjectionService(),
                new UnitVec2(50, 40, ScanCanvas.Geometry.UnitConverter.Unit.Milimeter),
                DrawableViewModel.ManagerType.Image);
           
            //完全に表示させてからフィットさせる
            manager.UIContext.BeginInvoke(() =>
            {
                // Queued through BeginInvoke, so it runs after the view is fully shown. Fitting
                // the scale first means the canvas is shown already sized to the screen.
                CanvasSettingManager.Instance.FitMatScaleToScreen (manager);
                manager.CanvasManager.Show();

            });

            return manager;
        }

        /// <summary>
        /// Every view model change clears text field focus and refreshes the tool images. The trace
        /// type popup is rebuilt only when SelectedTraceType changes.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RemoveFirstResponderFromTextField();

			updateCommandImageName ();

			if (e.PropertyName == nameof (ViewModel.SelectedTraceType))
            {
                BindingPopupOptions();
            }
        }

        /// <summary>
        /// Removes the handler added in InitializeViews, so view model changes stop reaching this
        /// controller once it is off screen.
        /// </summary>
        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

		#endregion

		#region Image Name

		/// <summary>
		/// Read by key from the nib. They report the current field names and are refreshed through
		/// updateCommandImageName.
		/// </summary>
		[Export ("CropImage")]
		public NSImage CropImage { get { return NSImage.ImageNamed (_cropImageName); } }
		[Export ("ReduceImage")]
		public NSImage ReduceImage { get { return NSImage.ImageNamed (_reduceImageName); } }
		[Export ("AddImage")]
		public NSImage AddImage { get { return NSImage.ImageNamed (_addImageName); } }
		[Export ("EraserImage")]
		public NSImage EraserImage { get { return NSImage.ImageNamed (_eraseImageName); } }

		/// <summary>
		/// Sends WillChangeValue for every key before the fields change and DidChangeValue after.
		/// Without both halves, key-value observers would not reload the images.
		/// </summary>
		void updateCommandImageName(){
			
			WillChangeValue ("CropImage");
			WillChangeValue("ReduceImage");
			WillChangeValue("AddImage");
			WillChangeValue("EraserImage");
			// IsSelectVisible is not changed here. Including it makes observers re-read
			// VisibleChecked after any view model change.
			WillChangeValue ("IsSelectVisible");
			// For example, CropChecked true gives "ic_stroke_crop_clicked", and false gives back
			// "ic_stroke_crop".
			_cropImageName = ViewModel.CropChecked? "ic_stroke_crop_clicked" : "ic_stroke_crop";
			_reduceImageName = ViewModel.DeleteDrawChecked? "ic_stroke_reduce_clicked" : "ic_stroke_reduce";
			_addImageName = ViewModel.AddDrawChecked? "ic_stroke_increase_clicked" : "ic_stroke_increase";
			_eraseImageName = ViewModel.EraserChecked? "ic_stroke_erase_clicked" : "ic_stroke_erase";
			DidChangeValue("CropImage");
			DidChangeValue("ReduceImage");
			DidChangeValue("AddImage");
			DidChangeValue("EraserImage");
			DidChangeValue ("IsSelectVisible");

		}

		/// <summary>
		/// Runs the view model command, then sets the four checked flags so that only crop is
		/// marked. Any flag change that raises PropertyChanged comes back through
		/// ViewModel_PropertyChanged and updates the images.
		/// </summary>
		[Export ("CropCommand")]
		public void CropCommand(){
			ViewModel.CropCommand.Execute ();
			ViewModel.CropChecked = true;
			ViewModel.AddDrawChecked = false;
			ViewModel.DeleteDrawChecked = false;
			ViewModel.EraserChecked = false;
		}

		/// <summary>
		/// Same pattern for the reduce tool, which runs DeleteDrawCommand and marks only
		/// DeleteDrawChecked.
		/// </summary>
		[Export("ReduceCommand")]
		public void ReduceCommand(){
			ViewModel.DeleteDrawCommand.Execute ();
			ViewModel.CropChecked = false;
			ViewModel.AddDrawChecked = false;
			ViewModel.DeleteDrawChecked = true;
			ViewModel.EraserChecked = false;
		}

		/// <summary>
		/// Same pattern for the add tool, which marks only AddDrawChecked.
		/// </summary>
		[Export("AddCommand")]
		public void AddCommand(){
			ViewModel.AddDrawCommand.Execute ();
			ViewModel.CropChecked = false;
			ViewModel.AddDrawChecked = true;
			ViewModel.DeleteDrawChecked = false;
			ViewModel.EraserChecked = false;
		}

		/// <summary>
		/// Same pattern for the eraser, which marks only EraserChecked.
		/// </summary>
		[Export("EraserCommand")]
		public void EraserCommand(){
			ViewModel.EraserCommand.Execute ();
			ViewModel.CropChecked = false;
			ViewModel.AddDrawChecked = false;
			ViewModel.DeleteDrawChecked = false;
			ViewModel.EraserChecked = true;
		}

		/// <summary>
		/// Passes straight through to VisibleChecked, so the nib can bind the visibility toggle by
		/// key.
		/// </summary>
		[Export ("IsSelectVisible")]
		public bool IsSelectVisible{
			get{ return ViewModel.VisibleChecked; }
			set{ ViewModel.VisibleChecked = value; }
		}

        /// <summary>
        /// Maps the smoothness popup index onto SmoothingLevelCollection, using the same item order
        /// that InitializeViews used to fill the popup. A getter result of -1 means no match, and
        /// the setter throws for an out-of-range index.
        /// </summary>
        [Export("SelectedIndexEITSmoothness")]
        public int SelectedIndexEITSmoothness
        {
			get { return ViewModel.SmoothingLevelCollection.IndexOf(ViewModel.SelectedSmoothingLevel); }
            set { ViewModel.SelectedSmoothingLevel = ViewModel.SmoothingLevelCollection[value]; }
        }
        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are set by the nib when the view loads and are null before that.
        /// </summary>
        [Outlet]
        NSButton buttonAdd { get; set; }

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonCrop { get; set; }

        [Outlet]
        NSButton buttonDeleteAll { get; set; }

        [Outlet]
        NSButton buttonErase { get; set; }

        [Outlet]
        NSButton buttonOK { get; set; }

        [Outlet]
        NSButton buttonPreview { get; set; }

        [Outlet]
        NSButton buttonReduce { get; set; }

        [Outlet]
        NSButton buttonSelectFile { get; set; }

        [Outlet]
        NSButton buttonVisible { get; set; }

        [Outlet]
        NSButton buttonZoomIn { get; set; }

        [Outlet]
        NSButton buttonZoomOut { get; set; }

        /// <summary>
        /// Host view for the trace canvas; loadedAction passes it to CanvasCreator.
        /// </summary>
        [Outlet]
        NSView canvasView { get; set; }

        [Outlet]
        NSButton checkBoxBackground { get; set; }

        [Outlet]
        NSButton checkBoxEITOutsideEdge { get; set; }

        [Outlet]
        NSButton checkBoxPasteImage { get; set; }

        [Outlet]
        NSTextField labelChooseImage { get; set; }

        [Outlet]
        NSTextField labelColorNum { get; set; }

        [Outlet]
        NSTextField labelDetailOption { get; set; }

        [Outlet]
        NSTextField labelEITArea { get; set; }

        [Outlet]
        NSTextField labelEITOption { get; set; }

        [Outlet]
        NSTextField labelEITSmoothness { get; set; }

        [Outlet]
        NSTextField labelFileName { get; set; }

        [Outlet]
        NSTextField labelHeight { get; set; }

        [Outlet]
        NSTextField labelHeightValue { get; set; }

        [Outlet]
        NSTextField labelOption { get; set; }

        [Outlet]
        NSTextField labelPasteImage { get; set; }

        [Outlet]
        NSTextField labelTrimming { get; set; }

        [Outlet]
        NSTextField labelWidth { get; set; }

        [Outlet]
        NSTextField labelWidthValue { get; set; }

        /// <summary>
        /// The color count control; it is also the only entry returned from InitializeTextFields.
        /// </summary>
        [Outlet]
        NumericUpDownView numericUpDownColorNum { get; set; }

        [Outlet]
        NSPopUpButton popupButtonEITSmoothness { get; set; }

        /// <summary>
        /// Trace type popup, whose items BindingPopupOptions rebuilds.
        /// </summary>
        [Outlet]
        NSPopUpButton popupOption { get; set; }

        [Outlet]
        NSStackView stackViewEIT { get; set; }

        [Outlet]
        NSStackView stackViewNIT { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks make a second call harmless
        /// and skip outlets that were never connected.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (buttonAdd != null) {
                buttonAdd.Dispose ();
                buttonAdd = null;
            }

            if (buttonCancel != null) {
                buttonCancel.Dispose ();
                buttonCancel = null;
            }

            if (buttonCrop != null) {
                buttonCrop.Dispose ();
                buttonCrop = null;
            }

            if (buttonDeleteAll != null) {
                buttonDeleteAll.Dispose ();
                buttonDeleteAll = null;
            }

            if (buttonErase != null) {
                buttonErase.Dispose ();
                buttonErase = null;
            }

            if (buttonOK != null) {
                buttonOK.Dispose ();
                buttonOK = null;
            }

            if (buttonPreview != null) {
                buttonPreview.Dispose ();
                buttonPreview = null;
            }

            if (buttonReduce != null) {
                buttonReduce.Dispose ();
                buttonReduce = null;
            }

            if (buttonSelectFile != null) {
                buttonSelectFile.Dispose ();
                buttonSelectFile = null;
            }

            if (buttonVisible != null) {
                buttonVisible.Dispose ();
                buttonVisible = null;
            }

            if (buttonZoomIn != null) {
                buttonZoomIn.Dispose ();
                buttonZoomIn = null;
            }

            if (buttonZoomOut != null) {
                buttonZoomOut.Dispose ();
                buttonZoomOut = null;
            }

            if (canvasView != null) {
                canvasView.Dispose ();
                canvasView = null;
            }

            if (checkBoxBackground != null) {
                checkBoxBackground.Dispose ();
                checkBoxBackground = null;
            }

            if (checkBoxEITOutsideEdge != null) {
                checkBoxEITOutsideEdge.Dispose ();
                checkBoxEITOutsideEdge = null;
            }

            if (checkBoxPasteImage != null) {
                checkBoxPasteImage.Dispose ();
                checkBoxPasteImage = null;
            }

            if (labelChooseImage != null) {
                labelChooseImage.Dispose ();
                labelChooseImage = null;
            }

            if (labelColorNum != null) {
                labelColorNum.Dispose ();
                labelColorNum = null;
            }

            if (labelDetailOption != null) {
                labelDetailOption.Dispose ();
                labelDetailOption = null;
            }

            if (labelEITArea != null) {
                labelEITArea.Dispose ();
                labelEITArea = null;
            }

            if (labelEITOption != null) {
                labelEITOption.Dispose ();
                labelEITOption = null;
            }

            if (labelEITSmoothness != null) {
                labelEITSmoothness.Dispose ();
                labelEITSmoothness = null;
            }

            if (labelFileName != null) {
                labelFileName.Dispose ();
                labelFileName = null;
            }

            if (labelHeight != null) {
                labelHeight.Dispose ();
                labelHeight = null;
            }

            if (labelHeightValue != null) {
                labelHeightValue.Dispose ();
                labelHeightValue = null;
            }

            if (labelOption != null) {
                labelOption.Dispose ();
                labelOption = null;
            }

            if (labelPasteImage != null) {
                labelPasteImage.Dispose ();
                labelPasteImage = null;
            }

            if (labelTrimming != null) {
                labelTrimming.Dispose ();
                labelTrimming = null;
            }

            if (labelWidth != null) {
                labelWidth.Dispose ();
                labelWidth = null;
            }

            if (labelWidthValue != null) {
                labelWidthValue.Dispose ();
                labelWidthValue = null;
            }

            if (numericUpDownColorNum != null) {
                numericUpDownColorNum.Dispose ();
                numericUpDownColorNum = null;
            }

            if (popupButtonEITSmoothness != null) {
                popupButtonEITSmoothness.Dispose ();
                popupButtonEITSmoothness = null;
            }

            if (popupOption != null) {
                popupOption.Dispose ();
                popupOption = null;
            }

            if (stackViewEIT != null) {
                stackViewEIT.Dispose ();
                stackViewEIT = null;
            }

            if (stackViewNIT != null) {
                stackViewNIT.Dispose ();
                stackViewNIT = null;
            }
        }

        #endregion
    }
}
