/*
 * Drives the tiling export dialog. The user's choices of tile size, overlap, weeding box and
 * weeding spacing are stored in a TilingSettingManager. Each change is followed by rearrange,
 * which recomputes the tiled files and a preview thumbnail from the canvas manager. Overlap and
 * spacing are shown in the user's unit and converted to and from the manager's unit through
 * UnitManager. Export writes the list from the last rearrange and closes the dialog only when the
 * export reports success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMENEX.Core.DisplayObject;
using TORMENEX.Core.Model;
using RenveLor.Core;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using RenveLor.Core.Utils;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// Represents a view model for Tiling Setting Dialog.
	/// </summary>
	public class TilingSettingDialogViewModel : BaseDialogViewModel
	{
		/// <summary>
		/// The FileName setter rejects any name that contains one of these characters.
		/// </summary>
		public static readonly char[] IllegalFileNameCharacters =
			new[]{'\\', '/', ':', '*', '?', '"', '<', '>', '|'};
		
		#region Fields ------------
		
		private CanvasViewModel canvasViewModel;
		
		private IGoogleAnalyticsService gaService;
		private IBaseDialogService dialogService;
		private IMessageDialogService messageService;

		private TilingSettingManager tilingSettingManager;

		/// <summary>
		/// Replaced on every rearrange. It holds all tiles, including those whose FcmRet is null,
		/// and is the list that Export passes on.
		/// </summary>
		private List<TilingFCMDisplayObject> result;
		private string tilingThumbnail;
		
		#endregion

		#region Constructors ------------

		public TilingSettingDialogViewModel(IBaseDialogService service, CanvasViewModel canvasViewModel)
		{
			dialogService = service;
			this.canvasViewModel = canvasViewModel;
			
			gaService = CDI.Resolve<IGoogleAnalyticsService>();
			messageService = CDI.Resolve<IMessageDialogService>();
			
			tilingSettingManager = new TilingSettingManager();
			
			// if FileName is empty, use current file name.
			if (string.IsNullOrEmpty(tilingSettingManager.FileName))
				tilingSettingManager.FileName = FileStateManager.Instance.CurrentFileNameWithoutExtension;
			
			// The sizes always offered. RollFeeder is added only when it is both activated and
			// supported.
			var canvasAreaList = new List<CanvasAreaType>{
				CanvasAreaType.Inch12,
				CanvasAreaType.Inch24,
				CanvasAreaType.A4,
				CanvasAreaType.PostCard,
				CanvasAreaType.Letter,
				CanvasAreaType.A3,
				CanvasAreaType.Ledger
			};
			
			if(CanvasAccessUtil.ActivatedRollFeeder && 
			   CDI.Resolve<ISupportFunctionService>().IsRollFeederSupported())
				canvasAreaList.Add(CanvasAreaType.RollFeeder);
			
			var creator = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType>();
			// The options appear in the same order as canvasAreaList.
			TilingSizeCollection = creator.CreatePropertyObservableCollection(canvasAreaList);

			// Must run before any binding reads TiledFCMCollection. Until then result is null, and
			// the LINQ Where call in that getter would throw.
			rearrange();
			// Fills commonButtonList. CommonButtonList returns null before this runs.
			createFooterButtons();
		}

		#endregion

		public ScanCanvas.Manager Manager
		{
			get
			{
				return canvasViewModel.CanvasManager;
			}
		}

		// Override to change the successor dialog button(s) in inherited class
		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				return commonButtonList;
			}
		}
		
		/// <summary>
		/// Gets or sets the file name of the tiled files.
		/// </summary>
		public string FileName
		{
			get
			{
				return tilingSettingManager.FileName;
			}
			set
			{
				// Empty or whitespace names are rejected with E10104, and names such as "a:b" with
				// E10105. In both cases the stored name is kept, and raising PropertyChanged makes
				// the bound field show it again.
				if (string.IsNullOrWhiteSpace(value))
				{
					messageService.ShowError(ErrorCode.E10104);
					RaisePropertyChanged(() => FileName);
					return;
				}
				else if (value.IndexOfAny(IllegalFileNameCharacters) >= 0)
				{
					messageService.ShowError(ErrorCode.E10105);
					RaisePropertyChanged(() => FileName);
					return;
				}
				
				tilingSettingManager.FileName = value;
				
				// TiledFCMCollection builds a new list on each read, but its items are the same
				// objects held in result. Renaming them here therefore also changes the entries
				// Export writes.
				foreach(var item in TiledFCMCollection)
					item.Name = value;
			}
		}
		
		/// <summary>
		/// Gets the size collection.
		/// </summary>
		public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> TilingSizeCollection { get; private set; }

		/// <summary>
		/// Gets or sets the currently selected tiling size.
		/// </summary>
		public PropertyDisplayObject<CanvasAreaType> SelectedTilingSize
		{
			get
			{
				// Maps the stored CanvasAreaType back to its display entry in
				// TilingSizeCollection.
				return TilingSizeCollection.GetDisplayObject(tilingSettingManager.TilingSize);
			}
			set
			{
				tilingSettingManager.TilingSize = value.ModelValue;
				rearrange();
				RaisePropertyChanged(() => SelectedTilingSize);
			}
		}

		/// <summary>
		/// Gets or sets the boolean value indicating whether weeding border add.
		/// </summary>
		public bool AddWeedingBox
		{
			get
			{
				return tilingSettingManager.AddWeedingBox;
			}
			set
			{
				// WeedingSpacing is also raised, since the weeding box setting is stored together
				// with it.
				tilingSettingManager.AddWeedingBox = value;
				rearrange();
				RaisePropertyChanged(() => AddWeedingBox);
				RaisePropertyChanged(() => WeedingSpacing);
			}
		}
		
		public double? Overlap
		{
			get
			{
				return UnitManager.Instance.ConvertUnitFromSC(tilingSettingManager.Overlap);
			}
			set
			{
				// Null and unchanged values are ignored, so re-entering the same number does not
				// trigger rearrange. The comparison is made in display units.
				if(value == null || value == Overlap)
					return;

				// The result of ConvertUnitToSC is cast to double here because the manager stores
				// Overlap as a double.
				tilingSettingManager.Overlap = (double)UnitManager.Instance.ConvertUnitToSC(value);
				rearrange();
				RaisePropertyChanged(() => Overlap);
			}
		}
		
		public double? WeedingSpacing
		{
			get
			{
				return UnitManager.Instance.ConvertUnitFromSC(tilingSettingManager.WeedingSpacing);
			}
			set
			{
				if(value == null || value == WeedingSpacing)
					return;
				
				tilingSettingManager.WeedingSpacing = UnitManager.Instance.ConvertUnitToSC(value);

				rearrange();
				RaisePropertyChanged(() => WeedingSpacing);
			}
		}

		/// <summary>
		/// Gets the collection of tiled files that were converted.
		/// </summary>
		public IList<TilingFCMDisplayObject> TiledFCMCollection
		{
			get
			{
				// Leaves out tiles with a null FcmRet and builds a new list on every read.
				return result.Where(t =>t.FcmRet != null).ToList();
			}
		}
		
		/// <summary>
		/// Gets the preview of files.
		/// </summary>
		public string TilingThumbnail
		{
			get
			{
				return tilingThumbnail;
			}
		}
			
		#region bottom buttons
		
		private void rearrange()
		{
			result = tilingSettingManager.GetTiledFCMFiles(Manager);
			
			// The thumbnail is built from the same result list, so the preview matches what Export
			// would write.
			tilingThumbnail = tilingSettingManager.GetTilingThumbnail(Manager, 
			                                                          result, 
			                                                          238, 
			                                                          true);
			
			// Both are raised only after result and tilingThumbnail are recomputed, so bound views
			// read the new values.
			RaisePropertyChanged(() => TiledFCMCollection);
			RaisePropertyChanged(() => TilingThumbnail);
		}
		
		public string Unit
		{
			get
			{
				return UnitManager.Instance.DisplayString;
			}
		}

		public double OverlapMinValue
		{
			get
			{
				return UnitManager.Instance.TilingOverlapMinValue;
			}
		}

		public double OverlapMaxValue
		{
			get
			{
				return UnitManager.Instance.TilingOverlapMaxValue;
			}
		}

		public double WeedingSpacingMinValue
		{
			get
			{
				return UnitManager.Instance.TilingWeedingSpacingMinValue;
			}
		}

		public double WeedingSpacingMaxValue
		{
			get
			{
				return UnitManager.Instance.TilingWeedingSpacingMaxValue;
			}
		}

		public double OverlapStep
		{
			get
			{
				return UnitManager.Instance.Step;
			}
		}

		/// <summary>
		/// Uses the same UnitManager step as the overlap input.
		/// </summary>
		public double WeedingSpacingStep
		{
			get
			{
				return UnitManager.Instance.Step;
			}
		}

		public double Decimal
		{
			get
			{
				return UnitManager.Instance.Decimal;
			}
		}
		
		private List<BaseDialogButton> commonButtonList;

		// Create common footer buttons.
		private void createFooterButtons()
		{
			// Export closes the dialog only when ExportTilingFiles returns true. On failure the
			// dialog stays open with its settings intact.
			commonButtonList = new List<BaseDialogButton> {
				new BaseDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_EXPORT,
				                     () => {
										 if(tilingSettingManager.ExportTilingFiles(Manager, result))
						                 	dialogService.Dismiss();
				                     },
				                     BaseDialogButton.BaseDialogButtonStyleKind.Positive,
				                     true),
				new BaseDialogButton(RenveLor.Resources.Strings.Resources.BUTTON_TITLE_CANCEL,
				                     () => {
				                     	dialogService.Dismiss();
				                     },
				                     BaseDialogButton.BaseDialogButtonStyleKind.Normal,
				                     true)
			};
		}
			
		#endregion

	}
}
