/*
 * Backs the mat editing window. The constructor builds the canvas list view model and passes its
 * MatCanvasList to the arrange view model, so both work on one collection. It then fills the lists
 * behind the layer/mat switch, the canvas area type and the rearrange type, and resolves the
 * dialog services the commands call. Saving first runs the export check on every mat. Warnings are
 * shown but do not stop the export, while errors end the save before the export dialog opens. The
 * canvas type and rearrange type properties look up their display objects from stored model
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using ScanCanvas;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	public class MatBaseViewModel : MvvmCross.Core.ViewModels.MvxViewModel
	{
		public MatCanvasListViewModel MatCanvasListViewModel { get; private set; }
		public MatArrangeViewModel MatArrangeViewModel { get; private set; }

		public ObservableCollection<MatLayerSelectDisplayObject> MatSelectModeCollection { get; private set; }

		private MatLayerSelectDisplayObject _selectedMatSelectMode;

		/// <summary>
		/// レイヤー/マット選択コンボボックスでの選択項目
		/// </summary>
		public MatLayerSelectDisplayObject SelectedMatSelectMode
		{
			get
			{
				return _selectedMatSelectMode;
			}
			set
			{
				// Compares references, so PropertyChanged is raised only when a different display
				// object is assigned.
				if (_selectedMatSelectMode != value)
				{
					_selectedMatSelectMode = value;
				    this.RaisePropertyChanged(() => SelectedMatSelectMode);
				}
			}
		}

		private readonly IGeneralWindowService windowService;

	    IBaseDialogService baseDialogService;

        IMessageDialogService messageDialogService;

		public MatBaseViewModel(IList<IMat> matList, IGeneralWindowService windowService)
		{
			this.windowService = windowService;
			MatCanvasListViewModel = new MatCanvasListViewModel(matList);
		    // Hands over the list view model's collection object itself, so the arrange view
		    // model's text-edit exit acts on the same mats shown in the list.
		    MatArrangeViewModel = new MatArrangeViewModel( MatCanvasListViewModel.MatCanvasList);

            var creator = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType>();
			CanvasTypeDisplayCollection = creator.CreatePropertyObservableCollection(CanvasAreaSizeManager.Instance.MatCanvasAreaTypeCollection);

            // The save and preview commands call this service, so it must be resolved before
            // either one runs.
            baseDialogService = MvvmCross.Platform.Mvx.Resolve<IBaseDialogService>();

            MatSelectModeCollection = new ObservableCollection<MatLayerSelectDisplayObject>();
            MatSelectModeCollection.Add(new MatLayerSelectDisplayObject
            {
                Type = MatLayerSelectTypes.Layer,
                Title = RenveLor.Resources.Strings.Resources.TITLE_SHAPE,
                ToolTip = RenveLor.Resources.Strings.Resources.TOOLTIP_SHAPES,
                Icon = "pack://application:,,,/Resources/Image/Edit/ic_align_center.xaml",
                IsItemEnabled = true,
            });

            MatSelectModeCollection.Add(new MatLayerSelectDisplayObject
            {
                Type = MatLayerSelectTypes.Mat,
                Title = "Mat List",
                ToolTip = "Mat List",
                Icon = "pack://application:,,,/Resources/Image/Edit/ic_align_center.xaml",
                IsItemEnabled = true,
            });
            // Starts in mat list mode by choosing the second entry; assigning through the setter
            // also raises PropertyChanged.
            SelectedMatSelectMode = MatSelectModeCollection[1];

			// 仮で並び方を指定
		    var rearrangeTypeCreator = new RearrangeTypeDisplayObjectCreator<RearrangeType>();
            RearrangeTypeList = rearrangeTypeCreator.CreatePropertyObservableCollection();
            // The default enum value is the enum's zero value, and the SelectedRearrangeType
            // getter looks that value up in RearrangeTypeList.
            selectedRearrangeType = default(RearrangeType);

            messageDialogService = CDI.Resolve<IMessageDialogService>();
		}

		private PropertyBindableCommand cancelCommand;
		public PropertyBindableCommand CancelCommand
		{
			get
			{
				// Built lazily on first read, like the other commands, so bindings share one
				// instance.
				return cancelCommand ?? (cancelCommand = new PropertyBindableCommand(
					() => { windowService.Dismiss(); }));
			}
		}

	    private PropertyBindableCommand saveCommand;
	    public PropertyBindableCommand SaveCommand
	    {
	        get
	        {
	            return saveCommand ?? (saveCommand = new PropertyBindableCommand(
					() =>
					{
						// マットの矩形・ID重複チェック
						var matCheckResult = ExportManager.Instance.CheckFile(MatCanvasListViewModel.MatDataManager.MatDataList);

						// Warning発生？
						if (matCheckResult.Where(e => e.Value.Warnings.Count > 0).Count() > 0)
						{
							// Only mats with at least one warning appear, each under its
							// check-result key with its warning texts. No return follows, so after
							// this dialog the save still goes on to the error check and the
							// export. For example, with two mats where only one has a warning,
							// this dialog lists that one mat and the export dialog then opens.
							var wdic = matCheckResult.Where(e => e.Value.Warnings.Count > 0).ToDictionary(e => e.Key, e => ExportManager.Instance.GetWarningsByCode(e.Value));
							messageDialogService.ShowMultiLine(new MessageData(MessageDialogType.Warning, Resources.Strings.Resources.MESSAGE_TITLE_WARN, wdic, new List<ButtonType>() { ButtonType.OK }));
						}

						// Error発生？
						if (matCheckResult.Where(e => e.Value.Errors.Count > 0).Count() > 0)
						{
							// This runs after any warning dialog, so a mat with both warnings and
							// errors appears in two dialogs in turn.
							var edic = matCheckResult.Where(e => e.Value.Errors.Count > 0).ToDictionary(e => e.Key, e => ExportManager.Instance.GetErrorsByCode(e.Value));
							messageDialogService.ShowMultiLine(new MessageData(MessageDialogType.Error, Resources.Strings.Resources.MESSAGE_TITLE_ERROR, edic, new List<ButtonType>() { ButtonType.OK }));

							// Any error blocks the export dialog. The user must change the mats
							// and save again.
							return; 
						}


						// エクスポートダイアログ表示
						baseDialogService.ShowMatExportDialog(MatCanvasListViewModel.MatDataManager.MatDataList);
					}));
	        }
	    }

	    #region MatDataCanvasプロパティ

	    /// <summary>
		/// マット表示タイプ
		/// マット表示タイプのコンボボックスの選択項目
		/// </summary>
		public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> CanvasTypeDisplayCollection { get; private set; }

		public PropertyDisplayObject<CanvasAreaType> SelectedCanvasAreaType
		{
			get
			{
				// There is no backing field. The value comes from the list view model's current
				// canvas type each time it is read.
				var canvasAreaType = MatCanvasListViewModel.SelectedCanvasType();
				return CanvasTypeDisplayCollection.GetDisplayObject(canvasAreaType);
			}
			set
			{

				// 変更が行われていなければ再描画不要
				if (SelectedCanvasAreaType != value)
				{
	                // This runs only when the chosen display object differs from the one the
	                // getter finds for the current type, which avoids a needless redraw. No
	                // PropertyChanged is raised here.
	                MatCanvasListViewModel.UpdateCanvasAreaType(value.ModelValue);
				}
			}
		}


        #endregion

		private PropertyBindableCommand previewCommand;

        public PropertyBindableCommand PreviewCommand
        {
            get
            {
                return previewCommand ?? (previewCommand = new PropertyBindableCommand(
                    () =>
                    {
                        baseDialogService.ShowMatPreviewDialog();
                    }));
            }
        }

        private PropertyBindableCommand layoutCommand;
        public PropertyBindableCommand LayoutCommand
        {
            get
            {
                return layoutCommand ?? (layoutCommand = new PropertyBindableCommand(
                    () =>
                    {
                        // Only mats with IsSelected set are rearranged, each by its own manager,
                        // using the model value behind the chosen rearrange entry.
                        foreach (var item in MatCanvasListViewModel.MatDataManager.MatDataList.Where(m => m.IsSelected))
                        {
                            item.Manager.Rearrange( SelectedRearrangeType.ModelValue);
                        }
                }));
            }
        }

        private PropertyBindableCommand mirrorCommand;
        public PropertyBindableCommand MirrorCommand
        {
            get
            {
                return mirrorCommand ?? (mirrorCommand = new PropertyBindableCommand(
                    () =>
                    {
                    }));
            }
        }

        private PropertyBindableCommand addMatCommand;
        public PropertyBindableCommand AddMatCommand
        {
            get
            {
                return addMatCommand ?? (addMatCommand = new PropertyBindableCommand(
                    () =>
                    {
                    }));
            }
        }

		/// <summary>
		/// 配置方法
		/// </summary>
	    public ScanCanvas.RearrangeType selectedRearrangeType;
	    public ObservableCollection<TORMENEX.Core.DisplayObject.PropertyDisplayObject<ScanCanvas.RearrangeType>> RearrangeTypeList { get; set; }

		public TORMENEX.Core.DisplayObject.PropertyDisplayObject<ScanCanvas.RearrangeType> SelectedRearrangeType
	    {
			get { return RearrangeTypeList.GetDisplayObject(selectedRearrangeType); }
	        set
	        {
	            // Only the model value is stored. The getter later finds the matching display
	            // object in RearrangeTypeList again.
	            selectedRearrangeType = value.ModelValue;
				this.RaisePropertyChanged(() => SelectedRearrangeType);
	        }
	    }
	}
}
