/*
 * Main screen controller. It connects the canvas outlet to the view models held by MainViewModel,
 * starts the canvas manager and disposes its nib outlets when released. InitializeViews works in a
 * fixed order: it gives the canvas view its object view model, subscribes to the canvas view
 * model's loaded event and runs the loaded command. It then scales the mat to the screen and shows
 * the manager. The typed View and ViewModel properties hide the base ones by casting.
 */
using Foundation;
using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.Cell;
using RenveLor.Core.ViewModels;
using ScanCanvas;
using RenveLor.Core.Utils;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Platform;
using RenveLor.Mac.Views.Windows;

namespace RenveLor.Plugin.Mac.Views
{
    /// <summary>
    /// メイン画面
    /// </summary>
    [Register("MainViewController")]
    public class MainViewController : ViewControllerBase
    {
        /// <summary>
        /// Casts base.View, so it throws InvalidCastException if the nib's view is not a MainView.
        /// </summary>
        public new MainView View { get { return (MainView)base.View; } }

        public new MainViewModel ViewModel
        {
            get { return (MainViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public MainViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the view from the MainView nib in the main bundle.
        /// </summary>
        public MainViewController() : base("MainView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        protected override void InitializeViews()
        {
            #region キャンバス初期化

            ((CanvasBaseView)canvasView).ObjectViewModel = ViewModel.ObjectViewModelInstance;
            // The handler is attached before ViewLoadedCommand runs, so it is already in place
            // when the loaded event fires. It builds the canvas view's manager from the canvas
            // view model.
            ViewModel.CanvasViewModelInstance.OnViewLoaded += () => 
            {
                ((CanvasBaseView)canvasView).CreateManager(ViewModel.CanvasViewModelInstance);
            };
            ViewModel.CanvasViewModelInstance.ViewLoadedCommand.Execute();

            // Read only after the command has run; the lines below expect CanvasManager to be
            // available at this point.
            var manager = ViewModel.CanvasViewModelInstance.CanvasManager;
            // Fits the mat scale to the screen before Show, so the manager is shown at the fitted
            // scale.
            CanvasSettingManager.Instance.FitMatScaleToScreen(manager);

            manager.CanvasManager.Show();

            #endregion
        }

        /// <summary>
        /// No bindings are set here; InitializeViews connects the canvas directly.
        /// </summary>
        protected override void SetBindings()
        {
        }

        #region Outlets

        [Outlet]
        ToggleButton buttonCatalog { get; set; }

        [Outlet]
        ToggleButton buttonShape { get; set; }

        /// <summary>
        /// Typed as NSView but cast to CanvasBaseView in InitializeViews, so the nib must connect a
        /// CanvasBaseView here.
        /// </summary>
        [Outlet]
        NSView canvasView { get; set; }

        [Outlet]
        NSCollectionView controlModeCollection { get; set; }

        [Outlet]
        NSView controlView { get; set; }

        [Outlet]
        NSCollectionView objectModeCollection { get; set; }

        [Outlet]
        NSView objectView { get; set; }

        [Outlet]
        NSSplitView splitView { get; set; }

        [Outlet]
        NSView toolbarView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null, so a second call skips anything
        /// already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonCatalog != null)
            {
                buttonCatalog.Dispose();
                buttonCatalog = null;
            }

            if (buttonShape != null)
            {
                buttonShape.Dispose();
                buttonShape = null;
            }

            if (canvasView != null)
            {
                canvasView.Dispose();
                canvasView = null;
            }

            if (controlModeCollection != null)
            {
                controlModeCollection.Dispose();
                controlModeCollection = null;
            }

            if (controlView != null)
            {
                controlView.Dispose();
                controlView = null;
            }

            if (objectModeCollection != null)
            {
                objectModeCollection.Dispose();
                objectModeCollection = null;
            }

            if (objectView != null)
            {
                objectView.Dispose();
                objectView = null;
            }

            if (splitView != null)
            {
                splitView.Dispose();
                splitView = null;
            }

            if (toolbarView != null)
            {
                toolbarView.Dispose();
                toolbarView = null;
            }
        }

        #endregion
    }
}
