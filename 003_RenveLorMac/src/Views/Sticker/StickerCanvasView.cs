/*
 * Hosts a sticker canvas on a flipped view. The owner must call Initialize with a view model. That
 * call stores the model, hands over CreateManager as the factory for the canvas manager, and runs
 * the view-loaded command. CreateManager asks the view model for a new scale-only manager that
 * draws into this view.
 */
using System;
using CoreGraphics;
using Foundation;
using ScanCanvas.Canvas;
using ScanCanvas;
using static ScanCanvas.Geometry.UnitConverter;
using AppKit;
using RenveLor.Core.ViewModels.Sticker;
using RenveLor.Core.ViewModels;

namespace RenveLor.Mac.Views.Sticker
{
    [Register ("StickerCanvasView")]
    public class StickerCanvasView : SCLFlippedView
    {
        StickerCanvasViewModel ViewModel;
        public StickerCanvasView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerCanvasView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Called by the constructors and does nothing; the view model is attached only through the
        /// overload below.
        /// </summary>
        private void Initialize()
        {
        }

        public void Initialize(StickerCanvasViewModel viewModel)
        {
            ViewModel = viewModel;
            // The factory is assigned before ViewLoadedCommand runs, so the command already has it
            // when it executes.
            viewModel.CreateManager = CreateManager;
            viewModel.ViewLoadedCommand.Execute();
        }

        public ScanCanvas.Manager CreateManager()
        {
            // The manager draws through a CanvasCreator bound to this view, with its origin at (0,
            // 0) millimetres, and is created as scale-only.
            return ViewModel.AddNewManager(new CanvasCreator(this), new DependencyInjectionService(), new UnitVec2(0, 0, Unit.mm), DrawableViewModel.ManagerType.ScaleOnly,0.04);
        }
    }
}
