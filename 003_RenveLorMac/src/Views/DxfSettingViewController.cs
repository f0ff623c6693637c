/*
 * Drives the DXF settings dialog. InitializeViews localizes the labels and buttons, wires OK and
 * Cancel to the view model's button command, and fills the unit pop-up from the view model's unit
 * list. SetBindings binds two numeric controls to the scale's numerator and denominator. The unit
 * pop-up is not bound: popupButtonChanged maps the picked position back into SelectedUnit, so the
 * menu order must stay the same as UnitDisplayCollection.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using System.Linq;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;
using static ScanCanvas.Geometry.UnitConverter;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    public partial class DxfSettingViewController : ViewControllerBase
    {
        #region Constructors

        public DxfSettingViewController(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public DxfSettingViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "DxfSettingView" nib from the main bundle.
        /// </summary>
        public DxfSettingViewController() : base("DxfSettingView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        protected override void InitializeViews()
        {
            buttonOK.Title = Resources.BUTTON_TITLE_OK;
            buttonCancel.Title = Resources.BUTTON_TITLE_CANCEL;

            labelUnit.StringValue = Resources.LABEL_UNIT;
            labelScale.StringValue = Resources.LABEL_SCALE;

            // OK sends the first entry of CommonButtonList and Cancel sends the second, so that
            // list must hold at least two entries in that order.
            buttonOK.Activated += delegate
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
            };

            buttonCancel.Activated += delegate
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[1]);
            };

            setupPopupButtonMenus();
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<DxfSettingViewController, DxfSettingDialogViewModel>();

            // The numerator and denominator share one range, DxfScaleMinValue to DxfScaleMaxValue.
            numericUpDownNumer.Bind(set)
                .With(v => v.MaxValue, _vm => _vm.DxfScaleMaxValue)
                .With(v => v.MinValue, _vm => _vm.DxfScaleMinValue)
                .With(v => v.Value, _vm => _vm.Numer);
            // Decimal is assigned once here rather than bound, so the view model cannot change it.
            numericUpDownNumer.Decimal = 1;

            numericUpDownDenom.Bind(set)
                .With(v => v.MaxValue, _vm => _vm.DxfScaleMaxValue)
                .With(v => v.MinValue, _vm => _vm.DxfScaleMinValue)
                .With(v => v.Value, _vm => _vm.Denom);
            numericUpDownDenom.Decimal = 1;

            set.Apply();
        }
        #endregion

        #region Properties

        public new DxfSettingView View
        {
            get { return (DxfSettingView)base.View; }
        }

        public new DxfSettingDialogViewModel ViewModel
        {
            get { return (DxfSettingDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title
        {
            get
            {
                return Resources.TITLE_DXF_SETTING;
            }
        }

        /// <summary>
        /// Builds a new menu with one item per unit display, titled with its DisplayName, in
        /// collection order. It then selects the item at SelectedUnit's position. If SelectedUnit
        /// is not in the collection, IndexOf yields -1.
        /// </summary>
        private void setupPopupButtonMenus()
        {
            var menu = new NSMenu();

            foreach (var display in ViewModel.UnitDisplayCollection)
            {
                var menuItem = new NSMenuItem();
                menuItem.Title = display.DisplayName;

                menu.AddItem(menuItem);
            }

            popupButtonUnit.Menu = menu;
            popupButtonUnit.SelectItem(ViewModel.UnitDisplayCollection.IndexOf(ViewModel.SelectedUnit));
        }

        #endregion

        [Action("popupButtonChanged:")]
        private void popupButtonChanged(NSObject sender) {
            // Maps the pop-up position straight to the same index of UnitDisplayCollection. This
            // works only because setupPopupButtonMenus builds one menu item per entry, in the same
            // order.
            ViewModel.SelectedUnit = ViewModel.UnitDisplayCollection.ToArray()[popupButtonUnit.IndexOfSelectedItem];
        }

    }
}
