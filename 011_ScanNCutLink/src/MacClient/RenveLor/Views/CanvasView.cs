/*
 * Hosts the drawing canvas and accepts objects dragged onto it from an object palette.
 * CreateManager sets up the shared Global state, creates the main canvas manager on the view
 * model, and finally calls StartCaptureDrag. StartCaptureDrag registers the drag type and keeps
 * the view model that PerformDragOperation needs to read the scroll position. On a drop, the
 * dragged item's section and position select an ObjectData from ObjectViewModel. The data gets a
 * drop point in canvas coordinates and its PressedAction is run. Mouse clicks and completed drops
 * end any text editing in every app window.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Text;

using RenveLor.Core.DisplayObjects;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Cell;
using RenveLor.Core.Models;

namespace RenveLor.Plugin.Mac.Views
{
    [Register("CanvasBaseView")]
    public class CanvasBaseView : SCLFlippedView
    {
		// If current canvas view is receiving Drag operation
		bool receivingDrag;

        public CanvasBaseView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CanvasBaseView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

		/// <summary>
		/// Holds the category data that getObjectData indexes into. While it is null, a readable
		/// drop still returns true but places nothing.
		/// </summary>
		public ObjectViewModel ObjectViewModel { get; set; }

		/// <summary>
		/// Assigned only by StartCaptureDrag. PerformDragOperation dereferences it to read the
		/// scroll offset, so a drop before CreateManager has run would fail.
		/// </summary>
		public CanvasViewModel canvasViewModel;

		/// <summary>
		/// Order matters here: Global.Init runs before the default font name is read and before the
		/// manager is added. The drag registration comes last.
		/// </summary>
		public void CreateManager(CanvasViewModel ViewModel)
        {
            var parameters = new DeviceDependentParameter();
			var ope = new NativeOperator();
            var input_devices = new InputDevices();

            // Two separate converters are built, one from the OS compatibility table and one from
            // the SVG table, and both are handed to Global together with the SVG import settings.
            var fontCompatibilityConverterOS = new FontCompatibilityConverter(CanvasSettingManager.Instance.GetOsFontCompatibilityValues());
            var fontCompatibilityConverterSVG = new FontCompatibilityConverter(CanvasSettingManager.Instance.GetSvgFontCompatibilityValues());
            var svgSetting = CanvasSettingManager.Instance.GetSvgImportConfig();
            Global.Init(ope, parameters, input_devices, fontCompatibilityConverterOS, fontCompatibilityConverterSVG, svgSetting);
            Global.MacDefaultFontName = MacFontInfo.FromNSFont(NSFont.UserFontOfSize(NSFont.LabelFontSize)).Name;

            // This view is passed to CanvasCreator, and the new manager is registered as the Main
            // type. The size vector and the final number are passed exactly as given.
            var localMgr = ViewModel.AddNewManager(
                new CanvasCreator(this),
                new DependencyInjectionService(),
                new UnitConverter.UnitVec2(6, 12, UnitConverter.Unit.Millimeters),
                Core.ViewModels.DrawableViewModel.ManagerType.Main,
                0.0435900017619133);
            // Two combinations are registered, each with a different single flag set. Either one
            // enables multiple point selection in the element manager.
            localMgr.ElementManager.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false, true, false));
            localMgr.ElementManager.ElementPointMultipleSelectionConfig.Register(new ModifierKeyCombination(false, false, false, true));
            TextPath.OS = OsType.Mac;
            StartCaptureDrag(ViewModel);
        }

        /// <summary>
		/// NSResponder method overload
		/// Called when mouse pressed. It may not be valid if canvas has no text box editing.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
        {
            // Editing is ended before the base handler runs, so an open text editor commits before
            // the canvas processes the click.
            EndEditing();
			base.MouseDown(theEvent);
		}

		/// <summary>
		/// NSResponder method overload
		/// Called when right mouse pressed. It may not be valid if canvas has no text box editing.
		/// </summary>
		public override void RightMouseDown(NSEvent theEvent)
        {
            EndEditing();
			base.RightMouseDown(theEvent);
		}

        void EndEditing()
        {
			// Passing null to MakeFirstResponder makes each window its own first responder. This
			// forces any active field editor to resign, in every window and not only this one.
			foreach (var window in WindowManager.Windows)
			{
				window.MakeFirstResponder(null);
			}
		}

        /// <summary>
        /// Start capturing drag object
        /// </summary>
        public void StartCaptureDrag(CanvasViewModel vm)
        {
            // Without this registration, AppKit would never call DraggingEntered or
            // PerformDragOperation for DraggedObject content.
            RegisterForDraggedTypes(DraggedObject.DraggedObjectType);
            canvasViewModel = vm;
        }

        /// <summary>
		/// NSDraggingDestination method overload
		/// Called when target drag object entered this canvas.
        /// Set drag operation to Copy.
		/// </summary>
		public override NSDragOperation DraggingEntered(NSDraggingInfo sender)
        {
            var classArray = new Class[] { new Class("DraggedObject") };
            NSDictionary options = null;
            // The result decides the operation: a readable DraggedObject gives Copy, anything else
            // gives None, and None makes AppKit refuse the drop.
            receivingDrag = sender.DraggingPasteboard.CanReadObjectForClasses(classArray, options);
            return receivingDrag ? NSDragOperation.Copy : NSDragOperation.None;
        }

        /// <summary>
		/// NSDraggingDestination method overload
		/// Called when target drag object is dropped on this canvas.
        /// Accept drag operation if contents is valid.
		/// </summary>
		public override bool PerformDragOperation(NSDraggingInfo sender)
        {
			// The flag is cleared first because the drag session ends here, whatever the outcome.
			receivingDrag = false;
            var classArray = new Class[] { new Class("DraggedObject") };
            NSDictionary options = null;
            NSPasteboard draggedFromPasteboard = sender.DraggingPasteboard;
            if (draggedFromPasteboard.CanReadObjectForClasses(classArray, options))
            {
                // detect dragged object
                var draggedObject = draggedFromPasteboard.ReadObjectsForClasses(classArray, options);
                if (draggedObject.Length > 0)
                {
                    // Only the first object read from the pasteboard is used.
                    var content = draggedObject[0];
                    if (content is DraggedObject && ObjectViewModel != null)
                    {
                        var objData = getObjectData(content as DraggedObject);
						var loc = sender.DraggingLocation;
						// Passing null converts from window coordinates into this view's
						// coordinates.
						var p = this.ConvertPointFromView(loc, null);
						var o = canvasViewModel.CanvasManager.CanvasManager.ScrollView.Position;
						// The scroll offset is added so the point is in canvas space. For example,
						// a drop at view point (100, 50) with scroll position (200, 300) gives
						// DropPoint (300, 350).
						objData.DropPoint = new DropPoint(p.X + o.X, p.Y + o.Y);
						// The placement itself is done by the object's own action, which sees the
						// DropPoint just set.
						objData.PressedAction?.Invoke();
                        EndEditing();
                    }
                }
                return true;
            }
            return false;
        }

		ObjectData getObjectData(DraggedObject obj)
		{
            // This finds the category whose Type matches the selected one. Section and Position
            // then index the subcategory and the item, so Section 1 with Position 3 gives the
            // fourth item of the second subcategory.
            var data = ObjectViewModel.ObjectCategoryCollection.First(x => x.Type == ObjectViewModel.SelectedCategory.Type);
            return data?.SubCategories[obj.Section].ObjectDatas[obj.Position];
		}
	}
}
