/*
 * Shows and closes detachable panel windows, one per panel view-model type. ShowFloatWindow and
 * CloseFloatWindow both pick a cached controller field by the view model's runtime type, and types
 * not listed are ignored. The object panel is built from its own view controller and placed at the
 * main window's left edge, past the side bar. Every other panel is wrapped in a
 * ControlFloatViewModel and placed against the right edge. Each window is created on first show
 * and then kept, so later calls only move, size and show it again.
 */
using TORMENEX.Core.Interface;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views;
using RenveLor.Mac.Views.Windows;
using CoreGraphics;
using MvvmCross.Core.ViewModels;
using Foundation;

namespace RenveLor.Mac.Services
{
    internal class DockFloatWindowService : DialogServiceBase, IDockFloatWindowService
    {
        /// <summary>
        /// One cached controller per panel. Each stays null until that panel is first floated, and
        /// it is kept afterwards, even after the window is closed.
        /// </summary>
        private FloatDialogController windowObject;
        private FloatDialogController windowProperty;
        private FloatDialogController windowEdit;
        private FloatDialogController windowRhinestone;
        private FloatDialogController windowLayer;
        private FloatDialogController windowEditArea;

        /// <summary>
        /// These minimums are applied on every show. The side-bar width is used to offset new
        /// frames from the main window's edges.
        /// </summary>
        private const int minObjectWidth = 270;
        private const int minControlWidth = 256;
        private const int minWindowHeight = 500;
        private const int sideBarWidth = 48;

        public void ShowFloatWindow(MvxViewModel vm, double height, double width)
        {
            if (vm is ObjectViewModel)
            {
                floatObjectView(vm, height, width);
            }
            else if (vm is PropertyViewModel)
            {
                floatControlView(ref windowProperty, vm, height, width);
            }
            else if (vm is EditViewModel)
            {
                floatControlView(ref windowEdit, vm, height, width);
            }
            else if (vm is RhinestoneViewModel)
            {
                floatControlView(ref windowRhinestone, vm, height, width);
            }
            else if (vm is LayerViewModel)
            {
                floatControlView(ref windowLayer, vm, height, width);
            }
            else if (vm is EditAreaViewModel)
            {
                floatControlView(ref windowEditArea, vm, height, width);
            }
        }

        public void CloseFloatWindow(MvxViewModel vm)
        {
            if (vm is ObjectViewModel)
            {
                dockFloatView(windowObject);
            }
            else if (vm is PropertyViewModel)
            {
                dockFloatView(windowProperty);
            }
            else if (vm is EditViewModel)
            {
                dockFloatView(windowEdit);
            }
            else if (vm is RhinestoneViewModel)
            {
                dockFloatView(windowRhinestone);
            }
            else if (vm is LayerViewModel)
            {
                dockFloatView(windowLayer);
            }
            else if (vm is EditAreaViewModel)
            {
                dockFloatView(windowEditArea);
            }
        }

        /// <summary>
        /// Closing leaves the controller in its field, so the next ShowFloatWindow reuses it. A
        /// panel that was never floated has a null field and nothing happens.
        /// </summary>
        private void dockFloatView(FloatDialogController wc)
        {
            wc?.Close();
        }

        private void floatObjectView(MvxViewModel vm, double height, double width)
        {
            if (windowObject == null)
            {
                var vc = Utils.ViewUtil.CreateViewController(vm) as ObjectViewController;
                vc.IsFloatedView = true;
                windowObject = new FloatDialogController(vc);
            }
            // 最初に見えるところに持ってくる
            if (MainWindow != null)
            {
                // Example: a main window at X=100 puts the object window at X=148, just right of a
                // 48-point side bar. Y equals the main window's Y, which is the bottom edge
                // because AppKit frames use a bottom-left origin.
                var x = MainWindow.Frame.X + sideBarWidth;
                var y = MainWindow.Frame.Y;
                windowObject.Window.SetFrame(new CGRect(x, y, width, height), true);
            }
            windowObject.Window.MinSize = new CGSize(minObjectWidth, minWindowHeight);
            windowObject.ShowWindow(null);
        }

        /// <summary>
        /// The ref parameter lets one method create the window and store it into whichever field
        /// the caller passes.
        /// </summary>
        private void floatControlView(ref FloatDialogController window, MvxViewModel vm, double height, double width)
        {
            if (window == null)
            {
                // The panel's view model is wrapped together with this service instance, and the
                // wrapper is what gets turned into the view controller.
                var vc = Utils.ViewUtil.CreateViewController(
                    new ControlFloatViewModel(vm, this)) as MvvmCross.Platforms.Mac.Views.MvxViewController;
                window = new FloatDialogController(vc);
                window.Window.Title = vc.Title;
            }
            // 最初に見えるところに持ってくる
            if (MainWindow != null)
            {
                // Example: main X=100, width 1200 and panel width 300 give X = 100 + 1200 - 48 -
                // 300 = 952. The panel's right edge then sits 48 points inside the main window's
                // right edge.
                var x = MainWindow.Frame.X + MainWindow.Frame.Width - sideBarWidth - width;
                var y = MainWindow.Frame.Y;
                window.Window.SetFrame(new CGRect(x, y, width, height), true);
            }
            // The minimum size is set on every show, whatever height and width were requested
            // above.
            window.Window.MinSize = new CGSize(minControlWidth, minWindowHeight);
            window.ShowWindow(null);
        }
    }
}
