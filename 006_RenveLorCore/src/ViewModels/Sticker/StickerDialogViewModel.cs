/*
 * Backs the sticker-sheet dialog: it owns a StickerCanvasViewModel and exposes page size,
 * selection size, unit limits, commands and footer buttons for binding. The constructor wires the
 * canvas events, builds the five page sizes and creates the footer. When the canvas manager
 * reports it is initialized, every binding is refreshed, the keyboard map is built and the
 * add-sticker dialog opens. Size edits are clamped and then applied to the selected group through
 * the canvas manager. The PDF footer button sends a sheet-size analytics event before exporting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TORMENEX.Core;
using TORMENEX.Core.DisplayObject;
using TORMENEX.Core.Utils;
using RenveLor.Core.ViewModels;
using RenveLor.Resources;
using RenveLor.Resources.Strings;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Models;
using RenveLor.Core.DisplayObjects;
using ScanCanvas;
using RenveLor.Core.Services;
using System.Collections.ObjectModel;
using MvvmCross.Platform;
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels.Sticker
{
	public class StickerDialogViewModel : WizardDialogViewModel, IKeyCapturableViewModel
	{
		private IBaseDialogService dialogService;
		private IMessageDialogService messageDialogService;
		private PropertyDisplayObject<CanvasAreaType> selectedPageSize;
		/// <summary>
		/// Created only in InitKeyDownBehavior, which runs from the manager-initialized handler.
		/// </summary>
		private KeyBehaviorManager keyBehaviorManager;

		public StickerCanvasViewModel StickerCanvasViewModel { get; private set; }

		public StickerDialogViewModel(IBaseDialogService service)
		{
			StickerCanvasViewModel = new StickerCanvasViewModel();
			StickerCanvasViewModel.OnManagerInitialized += StickerDialogViewModel_OnManagerInitialized;
			StickerCanvasViewModel.SelectionChanged += CanvasViewModelSelectionChanged;

			dialogService = service;
			messageDialogService = CDI.Resolve<IMessageDialogService>();
			PageSizeCollection = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType>().CreatePropertyObservableCollection(new List<CanvasAreaType>
			{
				CanvasAreaType.A4,
				CanvasAreaType.PostCard,
				CanvasAreaType.Inch12,
				CanvasAreaType.Inch24,
				CanvasAreaType.Letter
			});

			// Starts on A4, the first entry; assigning the field bypasses the setter, so this line
			// does not push a PageSize to the canvas.
			selectedPageSize = PageSizeCollection[0];

			this.KeepAspectRatio = true;

			// footer
			createFooterButtons();
		}

		/// <summary>
		/// Runs when the canvas manager reports initialization. It raises all properties because
		/// size and enable values read through the manager and selection, then registers shortcuts,
		/// then opens the add dialog at once.
		/// </summary>
		void StickerDialogViewModel_OnManagerInitialized()
		{
            this.RaiseAllPropertiesChanged();

			InitKeyDownBehavior();

			AddCommand.Execute();
		}

		void CanvasViewModelSelectionChanged()
		{
			// Stretch values and enable flags all derive from the current selection, so everything
			// is raised rather than naming each property.
			this.RaiseAllPropertiesChanged();
		}

		public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> PageSizeCollection { get; private set; }

		public PropertyDisplayObject<CanvasAreaType> SelectedPageSize
		{
			get { return selectedPageSize; }
			set
			{
				// Reference comparison; only a different item pushes its CanvasAreaType to the
				// canvas, and no PropertyChanged is raised here.
				if (selectedPageSize != value)
				{
					selectedPageSize = value;
					StickerCanvasViewModel.PageSize = selectedPageSize.ModelValue;
				}
			}
		}

		#region Key down behavior
		void InitKeyDownBehavior()
		{
			keyBehaviorManager = new KeyBehaviorManager();
			// Arguments are a key, two flags and an action. Each arrow key is registered for both
			// values of the second flag, and that flag's value is handed on to MoveByDirection.
			keyBehaviorManager.AddBehavior (SCKey.Up, false, false, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Up, false));
			keyBehaviorManager.AddBehavior (SCKey.Up, false, true, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Up, true));
			keyBehaviorManager.AddBehavior (SCKey.Down, false, false, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Down, false));
			keyBehaviorManager.AddBehavior (SCKey.Down, false, true, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Down, true));
			keyBehaviorManager.AddBehavior (SCKey.Left, false, false, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Left, false));
			keyBehaviorManager.AddBehavior (SCKey.Left, false, true, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Left, true));
			keyBehaviorManager.AddBehavior (SCKey.Right, false, false, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Right, false));
			keyBehaviorManager.AddBehavior (SCKey.Right, false, true, () => StickerCanvasViewModel.MoveByDirection (MovingDir.Right, true));

			keyBehaviorManager.AddBehavior(SCKey.Z, true, false, () => StickerCanvasViewModel.UndoCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.Y, true, false, () => StickerCanvasViewModel.RedoCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.C, true, false, () => StickerCanvasViewModel.CopyCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.X, true, false, () => StickerCanvasViewModel.CutCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.V, true, false, () => StickerCanvasViewModel.PasteCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.A, true, false, () => StickerCanvasViewModel.SelectAllCommand.Execute());
			// Same key as Select All but with the second flag set, which clears the selection
			// instead.
			keyBehaviorManager.AddBehavior(SCKey.A, true, true, () => StickerCanvasViewModel.SelectionClearCommand.Execute());

			// Delete and Back both run DeleteCommand.
			keyBehaviorManager.AddBehavior(SCKey.Delete, false, false, () => StickerCanvasViewModel.DeleteCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.Back, false, false, () => StickerCanvasViewModel.DeleteCommand.Execute());
		}

		public void ViewPreviewKeyDownHandler(object sender, SCKeyEventArgs e)
		{
			// A key with no registered behavior yields null, and the null-conditional calls make
			// it a no-op.
			keyBehaviorManager.GetKeyBehaivior(e)?.Action?.Invoke();
		}

		public void ViewPreviewKeyUpHandler(object sender, SCKeyEventArgs e)
		{
		}
		#endregion

		#region Size
		public double? StretchX
		{
			get
			{
				// Null when nothing is selected; otherwise the selected object's bounds width,
				// converted from canvas units to the display unit.
				return UnitManager.Instance.ConvertUnitFromSC(StickerCanvasViewModel.SelectedObject?.ObjFrame.Bounds.Width);
			}
			set
			{
				// Ignores a cleared field and any value equal to the current width, so rebinding
				// the same number does not stretch.
				if (value.HasValue &&
					StretchX != value)
				{
					// Clamps into the unit's size limits; the maximum is passed before the
					// minimum.
					double validValue = ValidationManager.ValidateRange(value.Value, SizeMaxValue, SizeMinValue);

					if (KeepAspectRatio)
					{
						// With no selection or a zero side the ratio cannot be computed, so the
						// edit is dropped instead of dividing by zero.
						if (StretchX == null ||
							StretchY == null ||
							StretchX == 0 ||
							StretchY == 0)
						{
							return;
						}

						// Keeps the current ratio: for a 40 x 20 selection and a new width of 60,
						// the height becomes 20 * 60 / 40 = 30.
						double height = StretchY.Value * validValue / StretchX.Value;
						stretchXandY(validValue, height);
					}
					else
					{
						stretchX(validValue);
					}
				}
			}
		}

		public double? StretchY
		{
			get
			{
				return UnitManager.Instance.ConvertUnitFromSC(StickerCanvasViewModel.SelectedObject?.ObjFrame.Bounds.Height);
			}
			set
			{
				if (value.HasValue &&
					StretchY != value)
				{
					double validValue = ValidationManager.ValidateRange(value.Value, SizeMaxValue, SizeMinValue);

					if (KeepAspectRatio)
					{
						if (StretchX == null ||
							StretchY == null ||
							StretchX == 0 ||
							StretchY == 0)
						{
							return;
						}
						
						// Mirror of StretchX: for 40 x 20 and a new height of 10, the width
						// becomes 40 * 10 / 20 = 20.
						double width = StretchX.Value * validValue / StretchY.Value;
						stretchXandY(width, validValue);
					}
					else
					{
						stretchY(validValue);
					}
				}
			}
		}

		public Func<double, bool> ShouldUpdateValueOnLostFocusStretch
		{
			get
			{
				// Returns false for values outside the size limits, whereas the setters clamp such
				// values.
				return val => SizeMinValue <= val && val <= SizeMaxValue;
			}
		}

		public bool KeepAspectRatio { get; set; }

		private void stretchXandY(double width, double height)
		{
			// Stretches the selection as a group, anchored at its left-top point, with sizes given
			// in UnitManager's base unit. Both properties are raised because each is read back
			// from the new bounds.
			this.StickerCanvasViewModel.Manager.SCObjectImpl.StretchBySizeForGroup(width, height,
				PointPosition.LeftTop, UnitManager.Instance.BaseUnit);
			RaisePropertyChanged(() => StretchX);
			RaisePropertyChanged(() => StretchY);
		}

		private void stretchX(double width)
		{
			this.StickerCanvasViewModel.Manager.SCObjectImpl.StretchBySizeXForGroup(width,
				PointPosition.LeftTop, UnitManager.Instance.BaseUnit);
			RaisePropertyChanged(() => StretchX);
		}

		private void stretchY(double height)
		{
			this.StickerCanvasViewModel.Manager.SCObjectImpl.StretchBySizeYForGroup(height,
				PointPosition.LeftTop, UnitManager.Instance.BaseUnit);
			RaisePropertyChanged(() => StretchY);
		}

		public string Unit
		{
			get
			{
				return UnitManager.Instance.DisplayString;
			}
		}

		public double Decimal
		{
			get
			{
				return UnitManager.Instance.Decimal;
			}
		}

		public double Step
		{
			get
			{
				return UnitManager.Instance.Step;
			}
		}

		public double SizeMinValue
		{
			get
			{
				return UnitManager.Instance.SizeMinValue;
			}
		}

		public double SizeMaxValue
		{
			get
			{
				return UnitManager.Instance.SizeMaxValue;
			}
		}

		/// <summary>
		/// Fixed display limits, separate from the UnitManager size limits.
		/// </summary>
		public double DispSizeMinValue
		{
			get
			{
				return 0d;
			}
		}

		public double DispSizeMaxValue
		{
			get
			{
				return 100000d;
			}
		}

		public double PositionXMinValue
		{
			get
			{
				return UnitManager.Instance.PositionXMinValue;
			}
		}

		public double PositionXMaxValue
		{
			get
			{
				return UnitManager.Instance.PositionXMaxValue;
			}
		}

		public double PositionYMinValue
		{
			get
			{
				return UnitManager.Instance.PositionYMinValue;
			}
		}

		public double PositionYMaxValue
		{
			get
			{
				return UnitManager.Instance.PositionYMaxValue;
			}
		}

		public double DispPositionMinValue
		{
			get
			{
				return -100000d;
			}
		}

		public double DispPositionMaxValue
		{
			get
			{
				return 100000d;
			}
		}

		public double DistributeDistanceMinValue
		{
			get
			{
				return UnitManager.Instance.DistributeDistanceMinValue;
			}
		}

		public double DistributeDistanceMaxValue
		{
			get
			{
				return UnitManager.Instance.DistributeDistanceMaxValue;
			}
		}

		public bool ShouldEnableForCommon
		{
			get
			{
				return this.StickerCanvasViewModel.ShouldEnableForCommon;
			}
		}
		#endregion

		#region Add command
		private PropertyBindableCommand addCommand;

		public PropertyBindableCommand AddCommand
		{
			get
			{
				return addCommand ??
					(addCommand = new PropertyBindableCommand(() =>
						{
							// Opens the add dialog for this canvas view model. It also runs
							// automatically after manager initialization.
							Mvx.Resolve<IBaseDialogService>().ShowStickerAddDialog(this.StickerCanvasViewModel);
						}
					));
			}
		}
		#endregion

		#region Add Image Command
		private PropertyBindableCommand addImageCommand;

		public PropertyBindableCommand AddImageCommand
		{
			get
			{
				return addImageCommand ??
					(addImageCommand = new PropertyBindableCommand(() =>
						{
							// The event is sent with an empty label before SelectAndLoadImage
							// runs, so it is recorded whatever that call then does.
							CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
								GoogleAnalyticsConsts.GACategory_PC_Sticker,
								GoogleAnalyticsConsts.GAAction_AddLocalImage,
								"");
							ImportManager.Instance.SelectAndLoadImage(StickerCanvasViewModel.Manager);
						}
					));
			}
		}
		#endregion
        
		public override string StepTitle
		{
			get
			{
				// This wizard step has no title.
				return null;
			}
		}
        
		public override string StepDescription
		{
			get
			{
				return Resources.Strings.Resources.LABEL_STICKER_DOCUMENT_DESCRIPTION;
			}
		}

		private List<BaseDialogButton> commonButtonList;

		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				return commonButtonList;
			}
		}

		private void createFooterButtons()
		{
			// The cancel button only dismisses through the dialog service passed to the
			// constructor.
			commonButtonList = new List<BaseDialogButton>()
			{
				new BaseDialogButton (
					Resources.Strings.Resources.BUTTON_TITLE_CANCEL,
					() => 
					{
						dialogService.Dismiss();
					},
					BaseDialogButton.BaseDialogButtonStyleKind.Normal,
					true),
				new BaseDialogButton (
					Resources.Strings.Resources.BUTTON_TITLE_EXPORT_PDF,
					() =>
					{
						// Analytics
						this.trackGAEvent();

						// Analytics is tracked first, so the sheet size is reported before the
						// save dialog regardless of its result. The All mode is passed for the
						// export.
						PDFManager.Instance.SelectAndSaveFile(this.StickerCanvasViewModel.Manager, PDFExportMode.All);
					},
					BaseDialogButton.BaseDialogButtonStyleKind.Positive,
					true)
			};
		}

		private void trackGAEvent()
		{
			var s = CDI.Resolve<IGoogleAnalyticsService>();
			// A4 is the default label, covering A4 and any size that the switch does not list.
			string label = GoogleAnalyticsConsts.GALabel_Sticker_Sheet_A4;

			// Reads the field, so the label reflects the last value set through SelectedPageSize,
			// or the initial A4.
			switch (selectedPageSize.ModelValue)
			{
				case CanvasAreaType.PostCard:
					label = GoogleAnalyticsConsts.GALabel_Sticker_Sheet_Postcard;
					break;
				case CanvasAreaType.Inch12:
					label = GoogleAnalyticsConsts.GALabel_Sticker_Sheet_12_12;
					break;
				case CanvasAreaType.Inch24:
					label = GoogleAnalyticsConsts.GALabel_Sticker_Sheet_12_24;
					break;
				case CanvasAreaType.Letter:
					label = GoogleAnalyticsConsts.GALabel_Sticker_Sheet_Letter;
					break;
			}

			// Uses the sticker category with the sheet-size action, and the label carries the
			// chosen size.
			s.TrackEvent(
				GoogleAnalyticsConsts.GACategory_PC_Sticker,
				GoogleAnalyticsConsts.GAAction_SheetSize,
				label);
		}
	}
}
