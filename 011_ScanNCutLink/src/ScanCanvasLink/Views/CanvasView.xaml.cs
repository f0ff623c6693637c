/*
 * Connects a WPF canvas view to its view model and builds the canvas once the view model reports
 * the view as loaded. When the bound value changes, the view keeps it as a CanvasViewModel and
 * subscribes to its loaded event. That event handler sets up the global ScanCanvas environment
 * from device, input, font and SVG settings. It then has the view model create a manager on
 * RootGrid and configures dropping and multiple selection on it. A mouse press moves keyboard
 * focus to the inner ScrollViewer.
 */
using System.Windows;
using System.Windows.Input;
using TORMENEX.Utils;
using RenveLor.Core.Models;
using RenveLor.Wpf.Views;
using RenveLor.Wpf.Views.Behavior;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.InputDevices;
using ScanCanvas.Text;

namespace RenveLor.Plugin.Wpf.Views
{
    public partial class CanvasView
    {
        #region constructor

        public CanvasView()
        {
            InitializeComponent();
        }

        #endregion constructor

        #region override method

        protected override void InitializeManager(object sender, DependencyPropertyChangedEventArgs e)
        {
            drawableViewModel = e.NewValue as RenveLor.Core.ViewModels.CanvasViewModel;
            drawableViewModel.OnViewLoaded += DrawableViewModelOnOnViewLoaded;
        }

        #endregion override method

        #region private method

        private void RootGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focus moves only when it is outside this view, so a focused child control keeps its
            // focus.
            if (!IsKeyboardFocusWithin)
            {
                // コントロールにForcusをあてる
                Keyboard.Focus(TreeHelper.FindChild<System.Windows.Controls.ScrollViewer>(RootGrid));
            }
        }

        #endregion private method
        #region method

        private void DrawableViewModelOnOnViewLoaded()
        {
            var deviceDependentParameter = new DeviceDependentParameter(this);
            var inputDevices = new InputDevices();
            var osFontConverter = new FontCompatibilityConverter(CanvasSettingManager.Instance.GetOsFontCompatibilityValues());
            var svgFontConverter = new FontCompatibilityConverter(CanvasSettingManager.Instance.GetSvgFontCompatibilityValues());
            var svgImportConfig = CanvasSettingManager.Instance.GetSvgImportConfig();

            // The font converters and SVG configuration built above are handed to the global
            // initialization before the manager is created.
            ScanCanvas.Global.Init(new NativeOperator(), deviceDependentParameter, inputDevices, osFontConverter, svgFontConverter,svgImportConfig);

            var manager = drawableViewModel.AddNewManager(new CanvasCreator(RootGrid), new DependencyInjectionService(),
                new UnitVec2(6, 12, Unit.A4));
            // Because of the null-conditional chain, a missing manager or sub-manager silently
            // skips the drop behavior and the selection setup.
            manager?.CanvasManager?.CanvasRoot.AddBehavior(new CanvasMatDroppableBehavior());

            // Each Register call adds one modifier combination, so either Ctrl or Shift held alone
            // turns a click into a multiple selection.
            manager?.ElementManager?.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, true,false,false));// Ctrl+クリック
            manager?.ElementManager?.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false,true,false));// Shift+クリック
        }

        #endregion method
    }
}
