/*
 * Connects one PathVm to one WPF Path. The Path's appearance is copied from the view model when
 * bound and again on every property change, and the Path's mouse events are forwarded to the view
 * model's matching events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ScanCanvas.Vm
{
    /// <summary>
    /// PathVm の内容を Path に映し、Path のマウス操作を PathVm に伝える
    /// </summary>
    public static class PathBinding
    {
        public static void Bind(Path path, PathVm vm)
        {
            Apply(path, vm);
            // Any property change re-applies every property on the Path's dispatcher, so the view
            // model may be changed from another thread. The handler keeps the Path referenced for
            // as long as the view model lives.
            vm.PropertyChanged += (sender, e) => path.Dispatcher.Invoke(() => Apply(path, vm));

            path.MouseEnter += vm.OnMouseEnter;
            path.MouseLeave += vm.OnMouseLeave;
            path.MouseMove += vm.OnMouseMove;
            path.MouseLeftButtonDown += vm.OnMouseLeftButtonDown;
            path.MouseLeftButtonUp += vm.OnMouseLeftButtonUp;
            path.MouseRightButtonDown += vm.OnMouseRightButtonDown;
            path.MouseRightButtonUp += vm.OnMouseRightButtonUp;
        }

        private static void Apply(Path path, PathVm vm)
        {
            path.Data = vm.Data;
            // Transparency clears the fill, so only the stroke is drawn and hit-tested.
            path.Fill = vm.Transparency ? null : vm.Fill.ToBrush();
            path.Stroke = vm.Stroke.ToBrush();
            path.StrokeThickness = vm.StrokeThickness;
            path.SnapsToDevicePixels = vm.SnapsToDevicePixels;
            path.IsHitTestVisible = vm.IsHitTestVisible;
            // Hidden keeps the Path's layout space, unlike Collapsed.
            path.Visibility = vm.IsVisible ? Visibility.Visible : Visibility.Hidden;
            Panel.SetZIndex(path, vm.ZIndex);
        }
    }
}
