/*
 * Hosts the main scan canvas in a flipped AppKit view and accepts drops onto it.
 * Initialize(mainViewModel) must run first: it stores the view model, gives CreateManager to the
 * canvas view model as its manager factory, sets the text path OS to Mac, registers the drag types
 * and fires the view-loaded command. A dropped cell object gets a drop point under the cursor,
 * corrected for canvas pan, before its action runs. A dropped file is either loaded as an Fcmx
 * document or imported. Mouse-up events end text editing in every window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Mac.Utils;
using ScanCanvas.Canvas;
using Foundation;

namespace RenveLor.Mac.Views
{
    [Register("CanvasBaseView")]
    public class CanvasBaseView: SCLFlippedView
    {
        #region constructor
        public CanvasBaseView(IntPtr handle) : base(handle) => Initialize();

        [Export("initWithCoder:")]
        public CanvasBaseView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
        #endregion

        #region Properties
        public Core.ViewModels.MainViewModel MainViewModel { get; set; }
        /// <summary>
        /// Both this property and the next read through MainViewModel on every access, so using
        /// either before MainViewModel is set throws a NullReferenceException.
        /// </summary>
        Core.ViewModels.ObjectViewModel ObjectViewModel => MainViewModel.ObjectViewModelInstance;
        Core.ViewModels.CanvasViewModel CanvasViewModel => MainViewModel.CanvasViewModelInstance;
        #endregion
        public void Initialize(Core.ViewModels.MainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;
            // The factory is assigned before ViewLoadedCommand executes, so it is already in place
            // for anything that command triggers.
            CanvasViewModel.CreateManager = CreateManager;
            ScanCanvas.Text.TextPath.OS = ScanCanvas.Text.OsType.MAC;
            StartCaptureDrag();
            CanvasViewModel.ViewLoadedCommand.Execute();
        }

        public ScanCanvas.Manager CreateManager()
        {
            // Builds the main manager for a 6 by 12 inch mat, passing the final scale factor
            // through unchanged.
            var manager = CanvasViewModel.AddNewManager(new CanvasCreator(this), new ScanCanvas.DependencyInjectionService(), new ScanCanvas.Geometry.UnitConverter.UnitVec2(6f, 12f, ScanCanvas.Geometry.UnitConverter.Unit.Inch), Core.ViewModels.DrawableViewModel.ManagerType.Main, 0.04359f);
            // Two modifier combinations are registered, and either one enables multiple selection
            // of element points; they differ only in which of the last two flags is true.
            manager.ElementManager.ElementPointMultipleSelectionConfig.Register(new ScanCanvas.InputDevices.ModifierKeyCombination(false, false, true, false));
            manager.ElementManager.ElementPointMultipleSelectionConfig.Register(new ScanCanvas.InputDevices.ModifierKeyCombination(false, false, false, true));
            // Fitting the mat to the screen and showing the canvas are queued on the manager's UI
            // context rather than run inside this call, which first returns the manager to its
            // caller.
            manager.UIContext.BeginInvoke(() =>
            {
                CanvasSettingManager.Instance.FitMatScaleToScreen(manager);
                manager.CanvasManager.Show();
            });
            return manager;
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            // Base handling runs first, then any active text editing is ended.
            EndEditing();
        }

        public override void RightMouseUp(NSEvent theEvent)
        {
            base.RightMouseUp(theEvent);
            EndEditing();
        }

        private void EndEditing()
        {
            // Passing null to MakeFirstResponder makes each window its own first responder, so any
            // field editor resigns and its editing ends.
            foreach (var window in Utils.WindowManager.Windows)
                window.MakeFirstResponder(null);
        }

        public void StartCaptureDrag()
        {
            // The order of this list matters, because both drag callbacks resolve the pasteboard
            // type against RegisteredDragTypes.
            RegisterForDraggedTypes(new string[] { Cell.DraggedObject.DataType, NSPasteboard.NSFilenamesType});
        }

        public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            // GetAvailableTypeFromArray returns the first registered type present on the
            // pasteboard, so a cell object is preferred when a file list is also present.
            var type = sender.DraggingPasteboard.GetAvailableTypeFromArray(RegisteredDragTypes());
            if (type == Cell.DraggedObject.DataType)
            {
                return NSDragOperation.Copy;
            }
            else if (type == NSPasteboard.NSFilenamesType)
            {
                var files = GetDraggedFiles(sender.DraggingPasteboard);
                // Only a single file is accepted; dragging two files gives None.
                if (files == null || files.Count > 1)
                {
                    return NSDragOperation.None;
                }
                // Copy is offered only for a file that the file service reports as supported.
                if(CDI.Resolve<RenveLor.Core.Services.IFileService>().IsSupportedFile(files[0]))
                {
                    return NSDragOperation.Copy;
                }
                return NSDragOperation.None;
            }
            return NSDragOperation.None;
        }

        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            var pb = sender.DraggingPasteboard;
            var type = sender.DraggingPasteboard.GetAvailableTypeFromArray(RegisteredDragTypes());
            if (type == Cell.DraggedObject.DataType)
            {
                // If unarchiving fails or ObjectViewModel is null, nothing is placed, but the drop
                // is still reported as handled.
                var draggedObject = NSKeyedUnarchiver.UnarchiveObject(pb.GetDataForType(Cell.DraggedObject.DataType)) as Cell.DraggedObject;
                if (draggedObject != null && ObjectViewModel != null)
                {
                    var data = getObjectData(draggedObject);
                    var manager = CanvasViewModel.CanvasManager.CanvasManager;
                    // The window-based drag location is converted into the canvas container's
                    // coordinates, and the pan offset is then subtracted. For example, a drop at
                    // container point (200, 150) with pan (50, 30) gives DropPoint (150, 120).
                    var dropPoint = ScanCanvas.Util.ToDoublePoint(manager.CanvasView.GetContainer<NSView>().ConvertPointFromView(sender.DraggingLocation, null));
                    var pan = manager.CanvasView.Pos;
                    dropPoint.AddXY(-pan.X, -pan.Y);
                    data.DropPoint = dropPoint;
                    // DropPoint is set before PressedAction runs, so the action can read the
                    // location.
                    data.PressedAction?.Invoke();
                    EndEditing();
                    // The cursor refresh is delayed by 0.1 seconds, until after the drop has
                    // finished.
                    this.Invoke((manager.ScrollView as ScanCanvas.Canvas.ScrollViewerWrapper).DocumentView.ForceUpdateCursor, 0.1);
                }
                return true;
            }
            else if(type == NSPasteboard.NSFilenamesType)
            {
                var files = GetDraggedFiles(pb);
                if (files != null && MainViewModel != null)
                {
                    // The load or import runs 0.1 seconds later, after this callback has returned
                    // true, and it uses only the first file.
                    this.Invoke(() => {
                        if(CDI.Resolve<RenveLor.Core.Services.IFileService>().IsFcmxFile(files[0]))
                        {
                            MainViewModel.LoadFcmxFile(files[0]);
                        }
                        else
                        {
                            ImportManager.Instance.ImportFile(MainViewModel.Manager, files[0]);
                        }
                    }, 0.1);
                }
                return true;
            }
            return false;
        }

        private List<NSString> GetDraggedFiles(NSPasteboard pb)
        {
            // An empty list stands in when the pasteboard has no filename array, so callers do not
            // get null from here.
            return (pb.GetPropertyListForType(NSPasteboard.NSFilenamesType) as NSArray)?.ToList<NSString>() ?? new List<NSString>();
        }

        private Core.DisplayObjects.ObjectData getObjectData(Cell.DraggedObject obj)
        {
            // First throws if no category has the selected type. Section then picks the
            // subcategory and Position picks the object data within it.
            var category = ObjectViewModel.ObjectCategoryCollection.First(x => x.Type == ObjectViewModel.SelectedCategory.Type);
            var data = category?.SubCategories[obj.Section].ObjectDatas[obj.Position];
            return data;
        }
    }
}
