/*
 * Drives the sticker dialog. InitializeViews hands the canvas its view model and wires the Cancel
 * and Export PDF buttons to ButtonSelectedCommand. SetBindings fills the page-size popup and binds
 * the width and height steppers to StickerDialogViewModel through an MvvmCross binding set. The
 * nib reads many Export-ed properties by key-value coding: the selected page-size index, enable
 * and aspect-ratio flags, and localized labels. Their KVO notifications are raised by hand when
 * the view model changes. While visible, the controller installs local key monitors that route key
 * presses to the view model. The monitors are removed again when the view disappears.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.ViewModels.Sticker;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Views.CustomControl;

namespace RenveLor.Mac.Views.Sticker
{
    using Resources = RenveLor.Resources.Strings.Resources;
    [Register("StickerViewController")]
    public partial class StickerViewController : ViewControllerBase
    {
        #region Constructors

        /// <summary>
        /// Tokens returned by AddLocalMonitorForEventsMatchingMask; ViewWillDisappear needs them to
        /// remove the monitors.
        /// </summary>
        private NSObject keyDownObj;
        private NSObject keyUpObj;

        public StickerViewController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerViewController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public StickerViewController()
            : base("StickerView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion
        #region シティーを初期化、ビューモデルのバインディング
        // シティーを初期化
        protected override void InitializeViews()
        {
            canvasView.Initialize(ViewModel.StickerCanvasViewModel);

            // Index 0 is Cancel and index 1 is Export PDF. The same indices are passed back to
            // ButtonSelectedCommand below, so titles and commands stay matched only while this
            // order holds.
            buttonCancel.Title = ViewModel.CommonButtonList[0].BaseDialogButtonTitle;
            buttonExportPDF.Title = ViewModel.CommonButtonList[1].BaseDialogButtonTitle;

            this.buttonCancel.Activated += (sender, e) =>
            {
                this.ViewModel.ButtonSelectedCommand.Execute(this.ViewModel.CommonButtonList[0]);
            };
            this.buttonExportPDF.Activated += (sender, e) =>
            {
                // テキストフィールドに入力中(フォーカスがある)だと、テキストフィールドの値が使われないので確定する
                ApplyEditingValues();

                // バックに仕上がっているCanvasを描写させるため
                InvokeOnMainThread(() =>
                {
                    this.ViewModel.ButtonSelectedCommand.Execute(this.ViewModel.CommonButtonList[1]);
                });
            };
        }

        // ビューモデルのバインディング
        protected override void SetBindings()
        {
            // サイズ
            this.popupStickerSize.RemoveAllItems();
            // Items whose DisplayName is null are left out of the popup.
            this.popupStickerSize.AddItems(ViewModel.PageSizeCollection.Select(i => i.DisplayName).Where(i => i != null).ToArray());
            //サイズコレクション
            this.selectStickerSize();

            // index値はモデル値から取得
            popupStickerSize.SelectItem(PageSizeSelectedIndex);

            // From here on, every view-model change raises this controller's KVO notifications
            // (see PropertyChanged below).
            ViewModel.PropertyChanged += PropertyChanged;

            var set = this.CreateBindingSet<StickerViewController, StickerDialogViewModel>();

            // The width stepper shows StretchX, with its limits, step, unit, decimal places and
            // enabled state taken from the view model. The height stepper below does the same for
            // StretchY.
            this.numericUpDownWidth.Bind(set)
                           .With(v => v.Value, _vm => _vm.StretchX)
                           .With(v => v.MaxValue, _vm => _vm.DispSizeMaxValue)
                           .With(v => v.MinValue, _vm => _vm.DispSizeMinValue)
                           .With(v => v.Step, _vm => _vm.Step)
                           .With(v => v.Unit, _vm => _vm.Unit)
                           .With(v => v.Decimal, _vm => _vm.Decimal)
                           .With(v => v.Enabled, _vm => _vm.ShouldEnableForCommon);
            this.numericUpDownWidth.ToolTip = ToolTipSizeWidth;
            // Copied once at binding time; later changes to the view-model value do not reach the
            // stepper.
            this.numericUpDownWidth.Controller.ShouldUpdateOnLostFocus = ViewModel.ShouldUpdateValueOnLostFocusStretch;

            this.numericUpDownHeight.Bind(set)
                           .With(v => v.Value, _vm => _vm.StretchY)
                           .With(v => v.MaxValue, _vm => _vm.DispSizeMaxValue)
                           .With(v => v.MinValue, _vm => _vm.DispSizeMinValue)
                           .With(v => v.Step, _vm => _vm.Step)
                           .With(v => v.Unit, _vm => _vm.Unit)
                           .With(v => v.Decimal, _vm => _vm.Decimal)
                           .With(v => v.Enabled, _vm => _vm.ShouldEnableForCommon);
            this.numericUpDownHeight.ToolTip = ToolTipSizeHeight;
            this.numericUpDownHeight.Controller.ShouldUpdateOnLostFocus = ViewModel.ShouldUpdateValueOnLostFocusStretch;

            // None of the bindings declared on the set take effect until Apply runs.
            set.Apply();
        }

        /// <summary>
        /// The two steppers are the controls this controller hands to the base class through this
        /// override.
        /// </summary>
        protected override IEnumerable<NumericUpDownView> InitializeTextFields()
        {
            return new NumericUpDownView[] { numericUpDownWidth, numericUpDownHeight };
        }

        /// <summary>
        /// A Will/Did pair with no change in between makes KVO observers, such as nib bindings,
        /// read PageSizeSelectedIndex again.
        /// </summary>
        public void selectStickerSize()
        {
            this.WillChangeValue("PageSizeSelectedIndex");
            this.DidChangeValue("PageSizeSelectedIndex");
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// The cast throws InvalidCastException if the loaded view is not a StickerView.
        /// </summary>
        public new StickerView View
        {
            get { return (StickerView)base.View; }
        }

        public new StickerDialogViewModel ViewModel
        {
            get { return (StickerDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title
        {
            get { return Resources.TITLE_STICKER; }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            ViewModel.StickerCanvasViewModel.Manager.CanvasManager.Hide();
            ViewModel.StickerCanvasViewModel.Manager.CanvasManager.Show();

            // Each handler either returns null to consume the event or returns it unchanged to let
            // normal dispatch continue.
            keyDownObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, localKeyDown);
            keyUpObj = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyUp, localKeyUp);
            // Raises the KVO notifications once on appearance so the bound controls reflect the
            // current view model.
            PropertyChanged(null, null);
        }

        public override void ViewWillDisappear()
        {
            // Each appearance adds a new pair of monitors. Removing them here keeps them from
            // piling up and stops key handling while the view is hidden.
            NSEvent.RemoveMonitor(keyDownObj);
            NSEvent.RemoveMonitor(keyUpObj);
            base.ViewWillDisappear();
        }
        #endregion

        #region イベント

        /// <summary>
        /// Ignores its arguments. Every change re-announces both KVO keys, then calls
        /// RemoveFirstResponderFromTextField.
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.WillChangeValue("EnableForCommon");
            this.DidChangeValue("EnableForCommon");
            this.WillChangeValue("IsMaintainAspectRatio");
            this.DidChangeValue("IsMaintainAspectRatio");

            RemoveFirstResponderFromTextField();
        }

        /// <summary>
        /// Exported so the nib can invoke it by the selector name AddSticker.
        /// </summary>
        [Export("AddSticker")]
        public void AddSticker()
        {
            ViewModel.AddCommand.Execute();
        }

        [Export("AddImage")]
        public void AddImage()
        {
            ViewModel.AddImageCommand.Execute();
        }

        /// <summary>
        /// When keys are not ignored, the key-down is passed to the view model as a key event with
        /// the pressed flag set. It is then swallowed by returning null.
        /// </summary>
        NSEvent localKeyDown(NSEvent theEvent)
        {
            if (!shouldIgnoreKeyEvent())
            {
                ViewModel.ViewPreviewKeyDownHandler(this, KeyCodeUtil.CreateSCKeyEventArgs(theEvent, true));
                return null;
            }

            return theEvent;
        }

        NSEvent localKeyUp(NSEvent theEvent)
        {
            if (!shouldIgnoreKeyEvent())
            {
                ViewModel.ViewPreviewKeyUpHandler(this, KeyCodeUtil.CreateSCKeyEventArgs(theEvent, false));
                return null;
            }

            return theEvent;
        }

        /// <summary>
        /// Keys pass through untouched while a text view has focus, which is the case when typing
        /// in a field. They also pass through when this window is not the application's modal
        /// window, including when there is no modal window.
        /// </summary>
        bool shouldIgnoreKeyEvent()
        {
            if (this.View.Window.FirstResponder is NSTextView || NSApplication.SharedApplication.ModalWindow != this.View.Window)
                return true;

            return false;
        }
        #endregion

        #region バインディングプロパティ

        /// <summary>
        /// The getter returns -1 when SelectedPageSize is not in PageSizeCollection.
        /// </summary>
        [Export("PageSizeSelectedIndex")]
        public int PageSizeSelectedIndex
        {
            get { return ViewModel.PageSizeCollection.IndexOf(ViewModel.SelectedPageSize); }
            set { ViewModel.SelectedPageSize = ViewModel.PageSizeCollection[value]; }
        }

        [Export("EnableForCommon")]
        public bool EnableForCommon
        {
            get { return ViewModel.ShouldEnableForCommon; }
        }

        /// <summary>
        /// The setter wraps the update in Will/Did, so observers see the new value.
        /// </summary>
        [Export("IsMaintainAspectRatio")]
        public bool IsMaintainAspectRatio
        {
            get { return ViewModel.KeepAspectRatio; }
            set
            {
                this.WillChangeValue("IsMaintainAspectRatio");
                ViewModel.KeepAspectRatio = value;
                this.DidChangeValue("IsMaintainAspectRatio");
            }
        }

        [Export("LabelStepDescription")]
        public string LabelStepDescription
        {
            get { return ViewModel.StepDescription; }
        }

        /// <summary>
        /// These label properties return fixed localized strings and never change, so they need no
        /// KVO notifications.
        /// </summary>
        [Export("LabelDocument")]
        public string LabelDocument
        {
            get { return Resources.LABEL_DOCUMENT; }
        }

        [Export("LabelDocumentSize")]
        public string LabelDocumentSize
        {
            get { return Resources.LABEL_DOCUMENT_SIZE; }
        }

        [Export("LabelStickerSize")]
        public string LabelStickerSize
        {
            get { return Resources.LABEL_STICKER_SIZE; }
        }

        [Export("LabelWidth")]
        public string LabelWidth
        {
            get { return Resources.LABEL_WIDTH; }
        }

        [Export("LabelHeight")]
        public string LabelHeight
        {
            get { return Resources.LABEL_HEIGHT; }
        }

        [Export("ToolTipSizeWidth")]
        public string ToolTipSizeWidth
        {
            get { return Resources.TOOLTIP_SIZE_WIDTH; }
        }

        [Export("ToolTipSizeHeight")]
        public string ToolTipSizeHeight
        {
            get { return Resources.TOOLTIP_SIZE_HEIGHT; }
        }

        [Export("LabelMaintainAspectRatio")]
        public string LabelMaintainAspectRatio
        {
            get { return Resources.CHECKBOX_STRETCH_ASPECT_RATIO; }
        }

        [Export("ToolTipMaintainAspectRatio")]
        public string ToolTipMaintainAspectRatio
        {
            get { return Resources.TOOLTIP_MAINTAIN_ASPECT_RATIO; }
        }


        [Export("ButtonTitleAddSticker")]
        public NSString ButtonTitleAddSticker
        {
            // Wrapped with SimpleWordWrap using the 13-point system font and the argument 240.
            get { return CommonUtil.SimpleWordWrap(Resources.BUTTON_TITLE_ADD_STICKER, AppKit.NSFont.SystemFontOfSize(13), 240); }
        }

        [Export("ButtonTitleAddImage")]
        public NSString ButtonTitleAddImage
        {
            get { return CommonUtil.SimpleWordWrap(Resources.BUTTON_TITLE_ADD_IMAGE_FOR_STICKER, AppKit.NSFont.SystemFontOfSize(13), 240); }
        }

        [Export("LabelStickerNotesTitle")]
        public string LabelStickerNotesTitle
        {
            get { return Resources.LABEL_STICKER_NOTES_TITLE; }
        }

        [Export("LabelStickerNotes1")]
        public string LabelStickerNotes1
        {
            get { return Resources.LABEL_STICKER_NOTES1; }
        }

        [Export("LabelStickerNotes2")]
        public string LabelStickerNotes2
        {
            get { return Resources.LABEL_STICKER_NOTES2; }
        }
        #endregion
    }
}
