/*
 * Loads the object catalog as categories, subcategories and object entries. It gives each object a
 * press action that adds the object to the canvas of the CanvasViewModel passed in. The actions
 * are attached before the first category is selected, so every object is wired before the view can
 * show it. Item selection invokes the object's own action. Ctrl+A forwards to the layer tree's
 * select-all command.
 */
using System.Collections.ObjectModel;
using RenveLor.Core.Models;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using MvvmCross.Platform;
using System;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{   
    public class ObjectViewModel : FloatableViewModel
    {
        private IObjectListService objectListService; 
		private CanvasViewModel canvasViewModel;

        public ObjectViewModel(IDockFloatWindowService service, CanvasViewModel canvasViewModel) : base(service)
        {
			this.canvasViewModel = canvasViewModel;
            // Resolved from the MvvmCross container, not passed in like the canvas view model.
            objectListService = Mvx.Resolve<IObjectListService>();

            ObjectCategoryCollection = objectListService.GetObjectCategoryCollection();
            
            // If the collection is null or empty, no actions are attached and SelectedCategory
            // stays null.
            if (ObjectCategoryCollection != null && ObjectCategoryCollection.Count > 0)
            {
                setObjectDefaultSettting();
                SelectedCategory = ObjectCategoryCollection[0];
            }
        }

        public ObservableCollection<ObjectCategory> ObjectCategoryCollection { get; set; }
        
        private ObjectCategory selectedCategory;
        public ObjectCategory SelectedCategory
        {
            get
            {
                return selectedCategory;
            }
            set
            {
                selectedCategory = value;
                RaisePropertyChanged(()=> SelectedCategory);
            }
        }

        #region UI Event
        #region ListView

        private PropertyBindableCommand<ObjectData> itemSelectedCommand;
        public PropertyBindableCommand<ObjectData> ItemSelectedCommand
        {
            get
            {
                itemSelectedCommand = itemSelectedCommand ?? new PropertyBindableCommand<ObjectData>(
                    (button) =>
                    {
						// Runs the PressedAction assigned in setObjectDefaultSettting. Despite its
						// name, the parameter is an ObjectData.
						button.PressedAction.Invoke();
					});
                return itemSelectedCommand;
            }
        }

        PropertyBindableCommand doubleClickCommand;
        public PropertyBindableCommand DoubleClickCommand
        {
            get
            {
                doubleClickCommand = doubleClickCommand ?? new PropertyBindableCommand(
                    () =>
                    {
                    });
                return doubleClickCommand;
            }
        }

		private PropertyBindableCommand ctrlAKeyCommand;
		public PropertyBindableCommand CtrlAKeyCommand
		{
			get
			{
				ctrlAKeyCommand = ctrlAKeyCommand ?? new PropertyBindableCommand(
					() =>
					{
						// CanExecute is checked first, so the shortcut does nothing while
						// select-all is unavailable.
						if(canvasViewModel.LayerTreeViewModel.SelectAllCommand.CanExecute())
						{
							canvasViewModel.LayerTreeViewModel.SelectAllCommand.Execute();
						}
					});
				return ctrlAKeyCommand;
			}
		}
        #endregion
        #endregion

        /// <summary>
        /// Walks every object in every subcategory of every category and replaces its
        /// PressedAction. Since C# 5, each foreach iteration gets its own category and obj
        /// variables, so each lambda reports and adds its own object.
        /// </summary>
        private void setObjectDefaultSettting()
		{
            foreach (var category in ObjectCategoryCollection)
			{
                foreach (var subCategory in category.SubCategories)
				{
                    foreach (var obj in subCategory.ObjectDatas)
                    {
                        obj.PressedAction = (() =>
                        {
							// Sends an analytics event before any content is added. The event uses
							// the category's selected-object name as category, the object id as
							// label and 1 as value.
							CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
								category.Type.GetSelectedObjectCategory(),
								GoogleAnalyticsConsts.GAAction_SelectData,
								obj.Id.ToString(),
								1);
							
                            if(obj != null && obj.DropPoint != null)
                            {
								// The drop point is divided by the current canvas scale. For
								// example, a drop at (300, 150) with scale 1.5 adds the content at
								// (200, 100).
								var scaleVal = CanvasSettingManager.Instance.GetScale(canvasViewModel.CanvasManager);
								
                                var point_X = obj.DropPoint.Value.X / scaleVal;
                                var point_Y = obj.DropPoint.Value.Y / scaleVal;
                                
                                ManagerImplementer.AddDefaultContent(canvasViewModel.CanvasManager, obj, new DropPoint(point_X, point_Y));
                                // Clearing the drop point makes a later press without a new drop
                                // fall through to the placement below.
                                obj.DropPoint = null;
                                
                                return;
                            }
                            // Without a drop point, the overload without a position decides where
                            // the content goes.
                            ManagerImplementer.AddDefaultContent(canvasViewModel.CanvasManager, obj);
                        });
                    }
                }
            }
        }
    }
}
