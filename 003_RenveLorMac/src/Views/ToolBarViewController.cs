/*
 * Runs the toolbar of a canvas editor on macOS, tying its buttons, popups and numeric fields to
 * ToolBarViewModel and its child view models. SetBindings builds the popup lists and MvvmCross
 * bindings, and the Export-ed properties below serve the XIB's key-value bindings. ViewWillAppear
 * subscribes to view model, canvas, history, text and rhinestone events, and ViewDidDisappear
 * removes the same handlers. Each handler re-syncs popup selections and fires
 * WillChangeValue/DidChangeValue pairs so bound controls read the getters again. The
 * selected-index getters turn view model selections into popup indices, and the index equal to a
 * collection's count stands for the no-selection item.
 */
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ObjCRuntime;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Mac.Utils;
using MvvmCross.Binding;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;
using static ScanCanvas.Figure.LineProperty;
using TORMENEX.Core.DisplayObject;
using ScanCanvas.Text;
using ScanCanvas.Structures;
using static RenveLor.Core.ViewModels.ToolBarViewModel;
using static RenveLor.Core.ViewModels.PropertyViewModelBase;

namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	public partial class ToolBarViewController : ViewControllerBase
	{
		#region "Constant"
		/// <summary>
		/// Name of the notification observed in ViewWillAppear. Posting it makes the controller
		/// apply whatever is still being typed in its numeric fields, through ApplyEditingValues.
		/// </summary>
		public static readonly string ExitTextObserverName = "name.exit.text.observer";
		#endregion

		#region "member"
		/// <summary>
		/// Set by Initialize and used to record tool-button clicks and dash pattern changes, so it
		/// must exist before any action or setter below runs.
		/// </summary>
		private IGoogleAnalyticsService gaService;

		/// <summary>
		/// Upper limit copied into the line width field in SetBindings. The lower limit comes from
		/// lineWidthMin.
		/// </summary>
		readonly int lineWidthMax = 20;
		/// <summary>
		/// Nothing in this class assigns this field, so SetBindings passes its default value of 0
		/// as the line width minimum.
		/// </summary>
		int lineWidthMin;
		/// <summary>
		/// Character spacing range of -30 to 360, copied into numericUpDownCharaSpacing in
		/// SetBindings.
		/// </summary>
		readonly int charaSpacingMax = 360;
		readonly int charaSpacingMin = -30;

		/// <summary>
		/// Each image-name field holds the asset name that its Export-ed image property loads. The
		/// matching update method swaps between the plain name and its "_clicked" variant to show
		/// which option is active.
		/// </summary>
		string _pointerImageName = "btn_select";
		string _handImageName = "btn_hand";
		string _zoomImageName = "btn_zoom";
		string _openPathImageName = "ic_point_open";
		string _closePathImageName = "ic_point_close";
		string _straightLineImageName = "ic_point_straight";
		string _curveLineImageName = "ic_point_curve";

		/// <summary>
		/// Backing value for LineAttributeImage. When it is null or empty, HiddenLineAttributeImage
		/// returns true.
		/// </summary>
		string _lineAttributeImageString = "";
		/// <summary>
		/// Token returned by AddObserver in ViewWillAppear. ViewDidDisappear removes this exact
		/// registration with it.
		/// </summary>
		NSObject exitTextObserver;
		#endregion
		#region Constructors

		// Called when created from unmanaged code
		public ToolBarViewController(IntPtr handle) : base(handle)
		{
			// All three constructors call Initialize, so the analytics service is resolved however
			// the controller is created: from a native handle, from a coder, or from the
			// ToolBarView XIB in the main bundle.
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ToolBarViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Call to load from the XIB/NIB file
		public ToolBarViewController() : base("ToolBarView", NSBundle.MainBundle)
		{
			Initialize();
		}
		// Shared initialization code
		void Initialize()
		{
			this.gaService = CDI.Resolve<IGoogleAnalyticsService>();
		}
		#endregion

		/// <summary>
		/// Casts the loaded root view, so it throws if the nib's view isn't a ToolBarView.
		/// </summary>
		public new ToolBarView View
		{
			get { return (ToolBarView)base.View; }
		}

		/// <summary>
		/// Typed access to the base view model. The setter stores into the base property, which the
		/// MvvmCross bindings read.
		/// </summary>
		public new ToolBarViewModel ViewModel
		{
			get { return (ToolBarViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		/// <summary>
		/// Read through the view model on every access rather than cached. ViewWillAppear attaches
		/// its handler to whatever instance is current then, and ViewDidDisappear detaches from
		/// whatever instance is current at that later point.
		/// </summary>
		private TextObjectFunction TextObjectFunc
		{
			get { return ViewModel.PropertyViewModelBase.TextObjectFunc; }
		}

		#region "override method"
		// This method is called by the base implementation after the nib file is finished loading
		protected override void InitializeViews()
		{
			// This gets called when the nib is loaded from XCode
			View.BackgroundColor = ColorUtil.PanelBackgroundColor;

			// Sets the only button title that isn't bound. Other labels come through Export-ed
			// properties.
			ExportButton.Title = Resources.BUTTON_TITLE_EXPORT;

			// Sets the pointer image to its clicked or plain form right after load, before any
			// tool-mode event arrives.
			updatePointerImageName();
		}

		// SetBindings is called by the base implementation to allow derived classes to setup
		// any bindings they may have
		protected override void SetBindings()
		{
			// Collects every binding below. None of them take effect until Apply is called at the
			// end of this method.
			var bindingSet = this.CreateBindingSet<ToolBarViewController, ToolBarViewModel>();

			// Undo - Redo command binding
			bindingSet.Bind(UndoButton).For("Activated").To(vm => vm.CanvasViewModel.UndoCommand);
			// These commands only make the buttons fire. Whether the buttons are enabled comes
			// from IsEnableUndo and IsEnableRedo, which HistoryManager_Changed refreshes.
			bindingSet.Bind(RedoButton).For("Activated").To(vm => vm.CanvasViewModel.RedoCommand);
			UndoButton.ToolTip = Resources.TOOLTIP_UNDO;
			RedoButton.ToolTip = Resources.TOOLTIP_REDO;

			// Runs the view model's convert command. Whether the button is shown comes from
			// IsHiddenConvertToShapeProperty.
			bindingSet.Bind(ConvertToShapeButton).For("Activated").To(vm => vm.ConvertToShapeCommand);
			ConvertToShapeButton.Title = Resources.MENU_CONVERT_TO_SHAPES;
			ConvertToShapeButton.ToolTip = Resources.TOOLTIP_CONVERT_TO_SHAPES;

			// Line Property Area Binding
			PropertyViewUtil.MakeLineAttributeList(popupButtonLineAttribute, ViewModel.PropertyViewModelBase);
			// The list must be built before the selection step. The selection turns the chosen
			// item into a popup index, and a missing match maps to the collection count.
			selectLineAttribute();
			PropertyViewUtil.MakeLinePatternList(popupButtonLineDashPattern, ViewModel.PropertyViewModelBase, 55);
			selectLinePattern();

			// Text Property Area Binding
			// Font
			PropertyViewUtil.MakeFontList(popupButtonFont, ViewModel.PropertyViewModelBase);
			// The font popup is filled first, and the style popup is built later from the selected
			// font by updateFontStyleList.
			selectFont();

			// Text Other
			PropertyViewUtil.MakePathFittingList(popupButtonHorizontalAlign, TextObjectFunc.HorizontalAlignDisplayInfoCollection);
			// The three text-layout popups each follow the same order: fill from the text
			// settings' collection, then select the current item.
			selectHorizontalAlign();
			PropertyViewUtil.MakePathFittingList(popupButtonVerticalAlign, TextObjectFunc.VerticalAlignDisplayInfoCollection);
			selectVerticalAlign();
			PropertyViewUtil.MakePathFittingList(popupButtonPathDirection, TextObjectFunc.FittingDirectionDisplayInfoCollection);
			selectPathDirection();

			// The stone size list lives on the rhinestone view model rather than the toolbar view
			// model.
			BindingPopupStoneSize();

			// The checkbox state follows IsSymmetricalMode. The next binding does the same for
			// ControlPointIsInvisible.
			bindingSet.Bind(checkBoxSymmetry)
					  .For(v => v.State)
					  .To(ViewModel => ViewModel.IsSymmetricalMode);

			bindingSet.Bind(checkBoxHideControlPoints)
					  .For(v => v.State)
					  .To(ViewModel => ViewModel.ControlPointIsInvisible);

			// ScalingText: customControl numericUpDown - MvxBaseView can't be bound, so follow document.
			// document: https://github.com/slodge/MvvmCross/wiki/CustomBinding#databinding-support-on-mvxview
			numericUpDownZoom.Bind(bindingSet)
				.With(v => v.Value, _vm => _vm.ZoomValue)
				.With(v => v.IncrementStep, _vm => _vm.ZoomIncrementStep)
				.With(v => v.DecrementStep, _vm => _vm.ZoomDecrementStep);

			// The zoom limits are copied once here from the canvas view model and are not
			// refreshed afterwards.
			numericUpDownZoom.MaxValue = ViewModel.CanvasViewModel.ZoomMaxValue; ;
			numericUpDownZoom.MinValue = ViewModel.CanvasViewModel.ZoomMinValue;
			numericUpDownZoom.Unit = Resources.LABEL_UNIT_PERCENT;
			// Uses the Export-ed tooltip property, so the text matches what the XIB shows.
			numericUpDownZoom.ToolTip = this.ToolTipZoom;

			// LineWidth: customControl numericUpDown - MvxBaseView can't be bound, so follow document.
			// document: https://github.com/slodge/MvvmCross/wiki/CustomBinding#databinding-support-on-mvxview
			numericUpDownLineWidth.Bind(bindingSet)
				.With(v => v.Value, _vm => _vm.PropertyViewModelBase.LineThicknessValue)
				.With(v => v.Visible, _vm => _vm.PropertyViewModelBase.LinePropertyIsVisible);

			// With lineWidthMin left at 0, the field accepts 0 through 20 points.
			numericUpDownLineWidth.MaxValue = lineWidthMax;
			numericUpDownLineWidth.MinValue = lineWidthMin;
			numericUpDownLineWidth.Unit = Resources.LABEL_UNIT_POINT;
			numericUpDownLineWidth.ToolTip = this.ToolTipLineWidth;

			// CharaSpacing: customControl numericUpDown - MvxBaseView can't be bound, so follow document.
			// document: https://github.com/slodge/MvvmCross/wiki/CustomBinding#databinding-support-on-mvxview
			numericUpDownCharaSpacing.Bind(bindingSet)
				.With(v => v.Value, _vm => _vm.PropertyViewModelBase.TextObjectFunc.LetterSpacing)
				.With(v => v.Visible, _vm => _vm.PropertyViewModelBase.TextPropertyIsVisible)
				.With(v => v.Enabled, _vm => _vm.PropertyViewModelBase.ShouldEnableForCharaSpacing);

			// ShouldShowValueInDisable keeps the spacing number visible while
			// ShouldEnableForCharaSpacing has the field disabled.
			numericUpDownCharaSpacing.MaxValue = charaSpacingMax;
			numericUpDownCharaSpacing.MinValue = charaSpacingMin;
			numericUpDownCharaSpacing.Controller.ShouldShowValueInDisable = true;
			numericUpDownCharaSpacing.ToolTip = this.ToolTipCharaSpacing;

			//PierceSpacing
			numericUpDownPierceSpacing.Bind(bindingSet)
				.With(v => v.Value, _vm => _vm.PropertyViewModelBase.PierceSpacingValue)
				.With(v => v.MaxValue, _vm => _vm.PropertyViewModelBase.PierceSpacingMaxValue)
				.With(v => v.MinValue, _vm => _vm.PropertyViewModelBase.PierceSpacingMinValue)
				.With(v => v.Step, _vm => _vm.PropertyViewModelBase.PierceSpacingStep)
				.With(v => v.Unit, _vm => _vm.PropertyViewModelBase.Unit)
				.With(v => v.Decimal, _vm => _vm.PropertyViewModelBase.Decimal)
				.With(v => v.Enabled, _vm => _vm.PropertyViewModelBase.ShouldEnableForPierceSpacing);
			// Pierce spacing binds its range, step, unit and decimals from the view model, so
			// those follow the selection. Only its tooltip is set directly.
			numericUpDownPierceSpacing.ToolTip = Resources.TOOLTIP_PIERCE_SPACING;
			numericUpDownPierceSpacing.Delay = 200ul;

			// Activates every binding collected in the set. A binding added to the set after this
			// call would not be applied here.
			bindingSet.Apply();
		}

		/// <summary>
		/// Clears the popup and adds one item per size in the rhinestone collection, each prefixed
		/// with the unit label. For example, two sizes give two items, and if the current StoneSize
		/// matches neither, StoneSizeSelectedIndex is 2, the collection count.
		/// </summary>
		public void BindingPopupStoneSize()
		{
			popupButtonStoneSize.RemoveAllItems();
			popupButtonStoneSize.AddItems(_rsvm.StoneSizeSSCollection.Select(size => Resources.LABEL_RHINESTONE_UNIT + size).ToArray());

			popupButtonStoneSize.SelectItem(StoneSizeSelectedIndex);
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
		}

		/// <summary>
		/// Hands the base class the numeric fields it manages as text fields. The pierce spacing
		/// field is not in this list.
		/// </summary>
		protected override IEnumerable<NumericUpDownView> InitializeTextFields()
		{
			IEnumerable<NumericUpDownView> fields = new List<NumericUpDownView>
			{
				numericUpDownZoom, numericUpDownLineWidth, numericUpDownCharaSpacing
			};
			return fields;
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

			// Backs the view with a Core Animation layer.
			View.WantsLayer = true;

			// Set the delegate for each popup button.
			popupButtonFont.Menu.Delegate = new PopupMenuDelegate(popupButtonFont, PropertyViewUtil.ApplyFontMenuItemStyle);
			// Each delegate restyles its popup's items. The font menu uses the font style
			// callback, and the three path-fitting popups use the path-fitting one.
			popupButtonHorizontalAlign.Menu.Delegate = new PopupMenuDelegate(popupButtonHorizontalAlign, PropertyViewUtil.ApplyPathFittingMenuItemStyle);
			popupButtonVerticalAlign.Menu.Delegate = new PopupMenuDelegate(popupButtonVerticalAlign, PropertyViewUtil.ApplyPathFittingMenuItemStyle);
			popupButtonPathDirection.Menu.Delegate = new PopupMenuDelegate(popupButtonPathDirection, PropertyViewUtil.ApplyPathFittingMenuItemStyle);

			// Every subscription here must be matched by a removal in ViewDidDisappear. Otherwise
			// the publishers keep a reference to this controller and its handlers keep running
			// after the view is gone.
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			ViewModel.PropertyViewModelBase.PropertyChanged += PropertyViewModelBase_PropertyChanged;
			ViewModel.CanvasViewModel.ToolModeChanged += CanvasViewModel_ToolModeChanged;
			ViewModel.CanvasViewModel.CanvasManager.HistoryManager.Changed += HistoryManager_Changed;
			TextObjectFunc.PropertyChanged += PropertyViewModelBase_TextObjectFunc_PropertyChanged;

			// The rhinestone view model is reached through ControlViewModel, so only StoneSize
			// changes from there update the stone size popup.
			_rsvm.PropertyChanged += RhinestoneViewModel_PropertyChanged;

			// Add ExitEditor Action when  must initialize NSTextFieldDelegate.
			// LineNumericUpDownController [OnPropertyChanged("Visible")]
			exitTextObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString(ToolBarViewController.ExitTextObserverName), setValidateValueToTextField);
		}

		/// <summary>
		/// Only fires change notifications. The bound controls then read IsEnableUndo and
		/// IsEnableRedo again, and those getters ask the commands' CanExecute.
		/// </summary>
		private void HistoryManager_Changed(object sender, HistoryChangedEventArgs e)
		{
			this.WillChangeValue("IsEnableUndo");
			this.DidChangeValue("IsEnableUndo");
			this.WillChangeValue("IsEnableRedo");
			this.DidChangeValue("IsEnableRedo");
		}

		public override void ViewDidDisappear()
		{
			// Removes each handler added in ViewWillAppear. The order differs from the
			// subscription order, which makes no difference to the result.
			_rsvm.PropertyChanged -= RhinestoneViewModel_PropertyChanged;
			ViewModel.PropertyViewModelBase.PropertyChanged -= PropertyViewModelBase_PropertyChanged;
			TextObjectFunc.PropertyChanged -= PropertyViewModelBase_TextObjectFunc_PropertyChanged;
			ViewModel.CanvasViewModel.CanvasManager.HistoryManager.Changed -= HistoryManager_Changed;
			ViewModel.CanvasViewModel.ToolModeChanged -= CanvasViewModel_ToolModeChanged;
			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

			// Removes the observer using the saved token, so the exit-editing notification no
			// longer reaches this controller.
			NSNotificationCenter.DefaultCenter.RemoveObserver(exitTextObserver);

			base.ViewDidDisappear();
		}
		#endregion

		#region"event method"
		/// <summary>
		/// ViewModel property change event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Ignores which property changed. Every visibility, enable and color key is
			// re-announced, and then all popups and state images are re-synced. Renaming an Export
			// key means changing it here too.
			this.WillChangeValue("IsHiddenProperty");
			this.DidChangeValue("IsHiddenProperty");

			this.WillChangeValue("IsHiddenLineProperty");
			this.DidChangeValue("IsHiddenLineProperty");

			this.WillChangeValue("IsHiddenTextProperty");
			this.DidChangeValue("IsHiddenTextProperty");

			this.WillChangeValue("IsHiddenPathFittingProperty");
			this.DidChangeValue("IsHiddenPathFittingProperty");

			this.WillChangeValue("IsHiddenPathEditProperty");
			this.DidChangeValue("IsHiddenPathEditProperty");

			this.WillChangeValue("IsHiddenConvertToShapeProperty");
			this.DidChangeValue("IsHiddenConvertToShapeProperty");

			this.WillChangeValue("IsHiddenRhinestoneProperty");
			this.DidChangeValue("IsHiddenRhinestoneProperty");

			this.WillChangeValue("EnableForLineAttribute");
			this.DidChangeValue("EnableForLineAttribute");

			this.WillChangeValue("EnableForFillColor");
			this.DidChangeValue("EnableForFillColor");

			this.WillChangeValue("IsHiddenPierceSpacing");
			this.DidChangeValue("IsHiddenPierceSpacing");

			this.WillChangeValue("IsEnablePointControl");
			this.DidChangeValue("IsEnablePointControl");

			this.WillChangeValue("IsEnableLineControl");
			this.DidChangeValue("IsEnableLineControl");

			this.WillChangeValue("IsEnableCanChangeOutlineStatus");
			this.DidChangeValue("IsEnableCanChangeOutlineStatus");

			this.WillChangeValue("FillNSColor");
			this.DidChangeValue("FillNSColor");

			this.WillChangeValue("LineNSColor");
			this.DidChangeValue("LineNSColor");

			// Re-selects the popups from the view model state current at this moment.
			selectLineAttribute();
			selectLinePattern();
			selectFont();
			selectHorizontalAlign();
			selectVerticalAlign();

			selectPathDirection();

			selectStoneSize();

			// Rebuilds the style list, because the selection change may have brought a text object
			// with a different font.
			updateFontStyleList();

			// Refreshes the outline and segment images from OutlineStatus and
			// SelectionSegmentLineType.
			updateOpenPathImageName();
			updateClosePathImageName();
			updateStriaghtLineImageName();
			updateCurveLineImageName();

			//Remove First responder(NSTextField)
			RemoveFirstResponderFromTextField();
		}

		/// <summary>
		/// Canvas view model tool mode change event.
		/// </summary>
		private void CanvasViewModel_ToolModeChanged()
		{
			// reflect a ChangedSelected Property
			updatePointerImageName();
			// Updates the images of the three tool buttons. The pointer image is updated on the
			// line just above, so together they cover the select, hand and zoom tools.
			updateHandImageName();
			updateZoomImageName();

			// This handler re-announces a smaller set of keys than ViewModel_PropertyChanged. Path
			// fitting, enable and color keys are not refreshed here.
			this.WillChangeValue("IsHiddenProperty");
			this.DidChangeValue("IsHiddenProperty");

			this.WillChangeValue("IsHiddenLineProperty");
			this.DidChangeValue("IsHiddenLineProperty");

			this.WillChangeValue("IsHiddenTextProperty");
			this.DidChangeValue("IsHiddenTextProperty");

			this.WillChangeValue("IsHiddenPathEditProperty");
			this.DidChangeValue("IsHiddenPathEditProperty");

			this.WillChangeValue("IsHiddenConvertToShapeProperty");
			this.DidChangeValue("IsHiddenConvertToShapeProperty");

			this.WillChangeValue("IsHiddenRhinestoneProperty");
			this.DidChangeValue("IsHiddenRhinestoneProperty");

			// call reflect a ChangedSelected Property method
			selectLineAttribute();
			// Re-selects the line and stone popups, whose contents depend on what the new tool
			// mode shows.
			selectLinePattern();
			selectStoneSize();
		}

		/// <summary>
		/// ViewModel.Property property change event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PropertyViewModelBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The null-conditional check makes null event args match neither branch. A replaced
			// attribute collection needs the popup rebuilt before the index can be selected.
			if (e?.PropertyName == "LineAttributeDisplayInfoCollection")
			{
				PropertyViewUtil.MakeLineAttributeList(popupButtonLineAttribute, ViewModel.PropertyViewModelBase);
				selectLineAttribute();
			}
			// Only this key is re-announced, so the bound control reads IsHiddenPierceSpacing
			// again.
			if (e?.PropertyName == "PierceSpacingIsVisible")
			{
				this.WillChangeValue("IsHiddenPierceSpacing");
				this.DidChangeValue("IsHiddenPierceSpacing");
			}
		}

		/// <summary>
		/// ViewModel.Property.TextObjectFunc property change event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PropertyViewModelBase_TextObjectFunc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Each property name leads to exactly one branch, and a font collection change takes
			// the full rebuild path.
			if (e.PropertyName == "FontCollection")
			{
				updateFontList();
			}
			else if (e.PropertyName == "TextFontStyleCollection" || e.PropertyName == "SelectedTextFontIndex")
			{
				// the style corresponding display info updates the value at the same time to the font reality property information.
				selectFont();
				// A new style collection or font index changes both the font selection and the
				// style list, so both are refreshed.
				updateFontStyleList();
			}
			else if (e.PropertyName == "SelectedHorizontalAlign")
			{
				selectHorizontalAlign();
			}
			else if (e.PropertyName == "SelectedVerticalAlign")
			{
				selectVerticalAlign();
			}
			else if (e.PropertyName == "SelectedFittingDirection")
			{
				selectPathDirection();
			}
			else
			{
				// Any other property, such as LetterSpacing, ends up here and re-syncs the style
				// popup.
				selectStyle();
			}
		}

		/// <summary>
		/// ViewModel.RhinestoneViewModel property change is complete.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RhinestoneViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only StoneSize changes are handled. Other rhinestone properties do not touch the
			// popup.
			if (e.PropertyName == "StoneSize")
			{
				selectStoneSize();
			}
		}

		/// <summary>
		/// Update Font List.
		/// </summary>
		private void updateFontList()
		{
			// Sort, Get Font List.
			PropertyViewUtil.MakeFontList(popupButtonFont, ViewModel.PropertyViewModelBase);

			// Sort, Reference Selected Font Name.
			selectFont();

			// Updates.
			popupButtonFont.SelectItem(FontSelectedIndex);

			// Rebuilding the font list invalidates the style list, so the style list is rebuilt
			// last.
			updateFontStyleList();
		}

		/// <summary>
		/// Update Font Style List in Font Panel.
		/// </summary>
		private void updateFontStyleList()
		{
			// Fills the style popup from the selected font's styles. selectStyle may then clear it
			// again if the font isn't valid.
			PropertyViewUtil.MakeStyleList(popupButtonStyle, ViewModel.PropertyViewModelBase);

			// reference Style font name
			selectStyle();

			// For an invalid font, StyleSelectedIndex returns 0.
			popupButtonStyle.SelectItem(StyleSelectedIndex);
			
			// Reapplies font menu styling once the style list has changed.
			PropertyViewUtil.ApplyFontMenuItemStyle(popupButtonFont);
		}

		/// <summary>
		/// reference LineAttribute selecting item
		/// </summary>
		private void selectLineAttribute()
		{
			// The selected item and the collection count are passed in so the helper can manage
			// the no-selection item. The KVO pair then makes bindings re-read the index, and
			// SelectItem sets it directly as well.
			PropertyViewUtil.ManageNoselectionItem(ViewModel.PropertyViewModelBase.SelectedLineAttribute,
		ViewModel.PropertyViewModelBase.LineAttributeDisplayInfoCollection.Count, popupButtonLineAttribute);
			this.WillChangeValue("LineAttributeSelectedIndex");
			this.DidChangeValue("LineAttributeSelectedIndex");
			popupButtonLineAttribute.SelectItem(LineAttributeSelectedIndex);
		}

		/// <summary>
		/// reference LinePattern selecting item
		/// </summary>
		private void selectLinePattern()
		{
			// Same pattern as selectLineAttribute, except that no direct SelectItem call follows
			// the key notification.
			PropertyViewUtil.ManageNoselectionItem(ViewModel.PropertyViewModelBase.SelectedLinePattern,
					ViewModel.PropertyViewModelBase.LinePatternDisplayInfoCollection.Count, popupButtonLineDashPattern);
			this.WillChangeValue("LineDashPatternSelectedIndex");
			this.DidChangeValue("LineDashPatternSelectedIndex");
		}


		/// <summary>
		/// reference Font selecting item
		/// </summary>
		private void selectFont()
		{
			// Uses the font collection's count, matching the value FontSelectedIndex returns when
			// no font index is set.
			PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedTextFont, TextObjectFunc.FontCollection.Count, popupButtonFont);
			this.WillChangeValue("FontSelectedIndex");
			this.DidChangeValue("FontSelectedIndex");
		}


		/// <summary>
		/// reference Style selecting item
		/// </summary>
		private void selectStyle()
		{
			// Make MenuItem Styles
			bool enable = PropertyViewUtil.IsValidFont(TextObjectFunc.SelectedTextFont);
			// With a valid font, the no-selection item is managed first. With an invalid font, the
			// items are removed after the notification, leaving an empty style popup.
			if (enable)
			{
				PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedTextFontStyle,
							   TextObjectFunc.TextFontStyleCollection.Count, popupButtonStyle);
			}

			this.WillChangeValue("StyleSelectedIndex");
			this.DidChangeValue("StyleSelectedIndex");

			// Apply "disable" into menu item.
			// Style selecting item is no selecting displayed variable.
			if (!enable)
			{
				popupButtonStyle.RemoveAllItems();
			}
		}

		/// <summary>
		/// reference Horizontal Align selecting item
		/// </summary>
		private void selectHorizontalAlign()
		{
			// The alignment and direction selectors all share one shape: manage the no-selection
			// item against the collection count, then re-announce the index key.
			PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedHorizontalAlign,
				TextObjectFunc.HorizontalAlignDisplayInfoCollection.Count, popupButtonHorizontalAlign);
			this.WillChangeValue("HorizontalAlignSelectedIndex");
			this.DidChangeValue("HorizontalAlignSelectedIndex");
		}

		/// <summary>
		/// reference Vertical Align selecting item
		/// </summary>
		private void selectVerticalAlign()
		{
			PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedVerticalAlign,
				TextObjectFunc.VerticalAlignDisplayInfoCollection.Count, popupButtonVerticalAlign);

			this.WillChangeValue("VerticalAlignSelectedIndex");
			this.DidChangeValue("VerticalAlignSelectedIndex");
		}

		/// <summary>
		/// reference Path Direction selecting item
		/// </summary>
		private void selectPathDirection()
		{
			PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedFittingDirection,
				TextObjectFunc.FittingDirectionDisplayInfoCollection.Count, popupButtonPathDirection);
			this.WillChangeValue("PathDirectionSelectedIndex");
			this.DidChangeValue("PathDirectionSelectedIndex");
		}

		/// <summary>
		/// Read through ControlViewModel on each access. The subscribe and unsubscribe calls reach
		/// the same instance only while that reference stays unchanged.
		/// </summary>
		private RhinestoneViewModel _rsvm
		{
			get { return ViewModel.ControlViewModel.RhinestoneViewModelInstance; }
		}

		/// <summary>
		/// reference Stone Size selecting item
		/// </summary>
		private void selectStoneSize()
		{
			// StoneSize is nullable. The getter below turns null into its default value before
			// looking it up.
			PropertyViewUtil.ManageNoselectionItem(_rsvm.StoneSize,
				_rsvm.StoneSizeSSCollection.Count, popupButtonStoneSize);
			this.WillChangeValue("StoneSizeSelectedIndex");
			this.DidChangeValue("StoneSizeSelectedIndex");
		}

		/// <summary>
		/// The notification's contents are not used. Receiving it is enough to apply the pending
		/// edits.
		/// </summary>
		private void setValidateValueToTextField(NSNotification notification)
		{
			this.ApplyEditingValues();
		}

		/// <summary>
		/// Font popup button selection action.
		/// </summary>
		partial void fontSelected(NSObject sender)
		{
			// Writes only on a real change. The setter applies the font and executes
			// SetFontCommand, so re-picking the same item does nothing.
			if (FontSelectedIndex != (int)popupButtonFont.IndexOfSelectedItem)
			{
				FontSelectedIndex = (int)popupButtonFont.IndexOfSelectedItem;
			}
		}
		#endregion


		#region "toolbar binding"
		/// <summary>
		/// The tooltip and label properties return localized resources and never fire change
		/// notifications, so bound controls keep the text they first read.
		/// </summary>
		[Export("ToolTipSelect")]
		public String ToolTipSelect
		{
			get { return Resources.TOOLTIP_SELECT; }
		}

		[Export("ToolTipHand")]
		public String ToolTipHand
		{
			get { return Resources.TOOLTIP_HAND_TOOL; }
		}

		[Export("ToolTipZoom")]
		public String ToolTipZoom
		{
			get { return Resources.TOOLTIP_ZOOM; }
		}

		[Export("ToolTipOperation")]
		public String ToolTipOperation
		{
			get { return Resources.TITLE_OPERATION; }
		}

		[Export("ToolTipFillColor")]
		public String ToolTipFillColor
		{
			get { return Resources.TOOLTIP_FILL_COLOR; }
		}

		[Export("ToolTipLineColor")]
		public String ToolTipLineColor
		{
			get { return Resources.TOOLTIP_LINE_COLOR; }
		}

		[Export("ToolTipLineWidth")]
		public String ToolTipLineWidth
		{
			get { return Resources.TOOLTIP_LINE_WIDTH; }
		}

		[Export("ToolTipLineDash")]
		public String ToolTipLineDash
		{
			get { return Resources.TOOLTIP_LINE_DASH; }
		}

		/// <summary>
		/// Returns the same resource as ToolTipFont.
		/// </summary>
		[Export("ToolTipFontPanel")]
		public String ToolTipFontPanel
		{
			get { return Resources.TOOLTIP_TEXT_FONT; }
		}
		
		[Export("ToolTipCharaSpacing")]
		public String ToolTipCharaSpacing
		{
			get { return Resources.TOOLTIP_CHARA_SPACING; }
		}

		[Export("ToolTipAddPoint")]
		public String ToolTipAddPoint
		{
			get { return Resources.TOOLTIP_ADD_POINT; }
		}

		[Export("ToolTipDeletePoint")]
		public String ToolTipDeletePoint
		{
			get { return Resources.TOOLTIP_DELETE_POINT; }
		}

		[Export("ToolTipCloseOutline")]
		public String ToolTipCloseOutline
		{
			get { return Resources.TOOLTIP_CLOSE_OUTLINE; }
		}

		[Export("ToolTipOpenOutline")]
		public String ToolTipOpenOutline
		{
			get { return Resources.TOOLTIP_OPEN_OUTLINE; }
		}

		[Export("ToolTipLineStraight")]
		public String ToolTipLineStraight
		{
			get { return Resources.TOOLTIP_LINE_STRAIGHT; }
		}

		[Export("ToolTipLineCurve")]
		public String ToolTipLineCurve
		{
			get { return Resources.TOOLTIP_LINE_CURVE; }
		}

		[Export("ToolTipSymmetrical")]
		public String ToolTipSymmetrical
		{
			get { return Resources.TOOLTIP_SYMMETRICAL; }
		}

		[Export("ToolTipHideControlPoints")]
		public String ToolTipHideControlPoints
		{
			get { return Resources.TOOLTIP_HIDE_CONTROL_POINT; }
		}

		[Export("ToolTipExport")]
		public string ToolTipExport
		{
			get { return Resources.TOOLTIP_EXPORT; }
		}

		[Export("ToolTipFont")]
		public String ToolTipFont
		{
			get { return Resources.TOOLTIP_TEXT_FONT; }
		}

		[Export("ToolTipStyle")]
		public String ToolTipStyle
		{
			get { return Resources.TOOLTIP_TEXT_STYLE; }
		}

		[Export("ToolTipHorizontalAlign")]
		public String ToolTipHorizontalAlign
		{
			get { return Resources.TOOLTIP_HORIZONTAL_ALIGNMENT; }
		}

		[Export("ToolTipVerticalAlign")]
		public String ToolTipVerticalAlign
		{
			get { return Resources.TOOLTIP_VERTICAL_ALIGNMENT; }
		}

		[Export("ToolTipPathDirection")]
		public String ToolTipPathDirection
		{
			get { return Resources.TOOLTIP_PATH_DIRECTION; }
		}

		[Export("ToolTipStoneSize")]
		public String ToolTipStoneSize
		{
			get { return Resources.TOOLTIP_RHINESTONE_SIZE; }
		}

		[Export("LabelPathTool")]
		public String LabelPathTool
		{
			get { return Resources.LABEL_PATH_TOOL; }
		}

		[Export("LabelHideControlPoint")]
		public string LabelHideControlPoint
		{
			get { return Resources.CHECKBOX_HIDE_CONTROL_POINT; }
		}

		/// <summary>
		/// Asks the command on every read. The value changes for bindings only when
		/// HistoryManager_Changed re-announces the key.
		/// </summary>
		[Export("IsEnableUndo")]
		public bool IsEnableUndo
		{
			get
			{
				bool canExecute = ViewModel.CanvasViewModel.UndoCommand.CanExecute();
				return canExecute;
			}
		}

		[Export("IsEnableRedo")]
		public bool IsEnableRedo
		{
			get
			{
				bool canExecute = ViewModel.CanvasViewModel.RedoCommand.CanExecute();
				return canExecute;
			}
		}

		/// <summary>
		/// The point, line and outline enable keys are re-announced by ViewModel_PropertyChanged.
		/// </summary>
		[Export("IsEnablePointControl")]
		public bool IsEnablePointControl
		{
			get
			{
				return ViewModel.CanExecutePointControl;
			}
		}

		[Export("IsEnableLineControl")]
		public bool IsEnableLineControl
		{
			get
			{
				return ViewModel.CanExecuteLineControl;
			}
		}

		[Export("IsEnableCanChangeOutlineStatus")]
		public bool IsEnableCanChangeOutlineStatus
		{
			get
			{
				return ViewModel.CanChageOutlineStatus;
			}
		}

		/// <summary>
		/// The Export key says hidden while the C# name says visible. The getter negates the view
		/// model flag, so true means hidden. The same holds for the other IsVisible… properties.
		/// </summary>
		[Export("IsHiddenProperty")]
		public bool IsVisibleProperty
		{
			get { return !ViewModel.PropertyViewModelBase.PropertyIsVisible; }
		}

		[Export("IsHiddenLineProperty")]
		public bool IsVisibleLineProperty
		{
			get { return !ViewModel.PropertyViewModelBase.LinePropertyIsVisible; }
		}

		[Export("EnableForLineAttribute")]
		public bool EnableForLineAttribute
		{
			get { return ViewModel.PropertyViewModelBase.ShouldEnableForLineAttribute; }
		}

		[Export("EnableForFillColor")]
		public bool EnableForFillColor
		{
			get { return ViewModel.PropertyViewModelBase.ShouldEnableForFillColor; }
		}

		/// <summary>
		/// Hidden is the negation of ShouldEnableForPierceSpacing, the same flag that also drives
		/// the field's Enabled binding.
		/// </summary>
		[Export("IsHiddenPierceSpacing")]
		public bool IsHiddenPierceSpacing
		{
			get { return !ViewModel.PropertyViewModelBase.ShouldEnableForPierceSpacing; }
		}

		[Export("IsHiddenTextProperty")]
		public bool IsVisibleTextProperty
		{
			get { return !ViewModel.PropertyViewModelBase.TextPropertyIsVisible; }
		}

		[Export("IsHiddenPathFittingProperty")]
		public bool IsVisiblePathFittingProperty
		{
			get { return !ViewModel.PropertyViewModelBase.PathFittingPropertyIsVisible; }
		}

		[Export("IsHiddenConvertToShapeProperty")]
		public bool IsVisibleConvertToShapeProperty
		{
			// Reads directly from the toolbar view model rather than from PropertyViewModelBase.
			get { return !ViewModel.ConvertToShapeIsVisible; }
		}

		[Export("IsHiddenPathEditProperty")]
		public bool IsVisiblePathEditProperty
		{
			get { return !ViewModel.PropertyViewModelBase.PathEditPropertyIsVisible; }
		}

		[Export("IsHiddenRhinestoneProperty")]
		public bool IsVisibleRhinestoneProperty
		{
			// Reads StoneSizeVisible from the toolbar view model and negates it.
			get { return !ViewModel.StoneSizeVisible; }
		}

		/// <summary>
		/// Select button action for toolbar.
		/// </summary>
		[Export("PointerCommand")]
		public void PointerCommand()
		{
			// Records the analytics event before switching tool. CanvasViewModel_ToolModeChanged
			// then updates the images.
			this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Select, "", 1);

			ViewModel.PointerCommand.Execute();
		}

		/// <summary>
		/// Hand tool button action for toolbar.
		/// </summary>
		[Export("HandCommand")]
		public void HandCommand()
		{
			// Same flow as PointerCommand, but for the hand tool.
			this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_HandTool, "", 1);

			ViewModel.HandCommand.Execute();
		}

		/// <summary>
		/// Zoom tool button action for toolbar.
		/// 
		/// This method is specited.
		///   - Should show menu event -
		/// If a "show menu" event is generated, it does not catch the event because the canvased screen is left on the main.
		/// This method checks the event.
		/// </summary>
		[Export("ZoomCommand")]
		public void ZoomCommand()
		{
			// Note: -(void)mouseUp:(NSEvent *) -> [[[NSView::window::application] currentEvent]type]

			NSEvent currentEvent =  NSApplication.SharedApplication.CurrentEvent;

			// Break, if you can not execute an event.
			if (currentEvent.Type != NSEventType.LeftMouseUp) return;

			// Only a left mouse-up counts. A click count of 1 runs ZoomCommand and 2 runs
			// FitToScreenCommand, while 3 or more does nothing. Since AppKit reports a count of 1
			// on the first release of a double click, a double click runs ZoomCommand first and
			// then FitToScreenCommand.
			if (currentEvent.ClickCount == 1)
				ViewModel.ZoomCommand.Execute();
			else if (currentEvent.ClickCount == 2)
				ViewModel.FitToScreenCommand.Execute();
		}

		/// <summary>
		/// AddPoint button action for toolbar.
		/// </summary>
		[Export("AddPointCommand")]
		public void AddPointCommand()
		{
			ViewModel.AddPointCommand.Execute();
		}

		/// <summary>
		/// RemovePoint button action for toolbar.
		/// </summary>
		[Export("RemovePointCommand")]
		public void RemovePointCommand()
		{
			ViewModel.RemovePointCommand.Execute();
		}

		/// <summary>
		/// ClosePath button action for toolbar.
		/// </summary>
		[Export("ClosePathCommand")]
		public void ClosePathCommand()
		{
			// Only the status is set here. The outline images are refreshed when
			// ViewModel_PropertyChanged reruns the open and close image updates.
			ViewModel.OutlineStatus = functionShouldExecute.ExecuteOpen;
		}

		/// <summary>
		/// OpenPath button action for toolbar.
		/// </summary>
		[Export("OpenPathCommand")]
		public void OpenPathCommand()
		{
			ViewModel.OutlineStatus = functionShouldExecute.ExecuteClose;
		}

		/// <summary>
		/// StraightLine button action for toolbar.
		/// </summary>
		[Export("StraightLineCommand")]
		public void StraightLineCommand()
		{
			// Like the outline buttons, this relies on ViewModel_PropertyChanged to swap the
			// straight and curve images.
			ViewModel.SelectionSegmentLineType = SegmentLineType.Straight;
		}

		/// <summary>
		/// CurveLine button action for toolbar.
		/// </summary>
		[Export("CurveLineCommand")]
		public void CurveLineCommand()
		{
			ViewModel.SelectionSegmentLineType = SegmentLineType.Curve;
		}

		[Export("PointerImage")]
		public NSImage PointerImage
		{
			// Loads the image by its current name on every read, so only the name field needs to
			// change between states.
			get { return NSImage.ImageNamed(_pointerImageName); }
		}

		private void updatePointerImageName()
		{
			// WillChangeValue comes before the field changes and DidChangeValue after it, so
			// observers read the new image once the pair completes.
			this.WillChangeValue("PointerImage");
			if (ViewModel.CanvasViewModel.ToolIsSelect)
			{
				_pointerImageName = "btn_select_clicked";
			}
			else
			{
				_pointerImageName = "btn_select";
			}

			this.DidChangeValue("PointerImage");
		}

		[Export("HandImage")]
		public NSImage HandImage
		{
			get { return NSImage.ImageNamed(_handImageName); }
		}

		private void updateHandImageName()
		{
			this.WillChangeValue("HandImage");
			if (ViewModel.CanvasViewModel.ToolIsMove)
			{
				_handImageName = "btn_hand_clicked";
			}
			else
			{
				_handImageName = "btn_hand";
			}
			this.DidChangeValue("HandImage");
		}

		[Export("ZoomImage")]
		public NSImage ZoomImage
		{
			get { return NSImage.ImageNamed(_zoomImageName); }
		}

		private void updateZoomImageName()
		{
			this.WillChangeValue("ZoomImage");
			if (ViewModel.CanvasViewModel.ToolIsZoom)
			{
				_zoomImageName = "btn_zoom_clicked";

			}
			else
			{
				_zoomImageName = "btn_zoom";
			}
			this.DidChangeValue("ZoomImage");
		}

		[Export("OpenPathImage")]
		public NSImage OpenPathImage
		{
			get { return NSImage.ImageNamed(_openPathImageName); }
		}

		private void updateOpenPathImageName()
		{
			this.WillChangeValue("OpenPathImage");
			if (ViewModel.OutlineStatus == functionShouldExecute.ExecuteOpen)
			{
				_openPathImageName = "ic_point_open_clicked";
			}
			else
			{
				_openPathImageName = "ic_point_open";
			}
			this.DidChangeValue("OpenPathImage");
		}

		[Export("ClosePathImage")]
		public NSImage ClosePathImage
		{
			get { return NSImage.ImageNamed(_closePathImageName); }
		}

		private void updateClosePathImageName()
		{
			this.WillChangeValue("ClosePathImage");
			if (ViewModel.OutlineStatus == functionShouldExecute.ExecuteClose)
			{
				_closePathImageName = "ic_point_close_clicked";
			}
			else
			{
				_closePathImageName = "ic_point_close";
			}
			this.DidChangeValue("ClosePathImage");
		}

		[Export("StraightLineImage")]
		public NSImage StraightLineImage
		{
			get { return NSImage.ImageNamed(_straightLineImageName); }
		}

		private void updateStriaghtLineImageName()
		{
			this.WillChangeValue("StraightLineImage");
			if (ViewModel.SelectionSegmentLineType == SegmentLineType.Straight)
			{
				_straightLineImageName = "ic_point_straight_clicked";
			}
			else
			{
				_straightLineImageName = "ic_point_straight";
			}
			this.DidChangeValue("StraightLineImage");
		}

		[Export("CurveLineImage")]
		public NSImage CurveLineImage
		{
			get { return NSImage.ImageNamed(_curveLineImageName); }
		}

		private void updateCurveLineImageName()
		{
			this.WillChangeValue("CurveLineImage");
			if (ViewModel.SelectionSegmentLineType == SegmentLineType.Curve)
			{
				_curveLineImageName = "ic_point_curve_clicked";
			}
			else
			{
				_curveLineImageName = "ic_point_curve";
			}
			this.DidChangeValue("CurveLineImage");
		}


		#region "lineAttribute Image"
		private string lineAttributeImageString
		{
			get
			{
				return _lineAttributeImageString;
			}
			set
			{
				// The value changes between the two notifications, so bindings to
				// LineAttributeImage see the new image.
				this.WillChangeValue("LineAttributeImage");
				_lineAttributeImageString = value;
				this.DidChangeValue("LineAttributeImage");
			}
		}

		[Export("LineAttributeImage")]
		public NSImage LineAttributeImage
		{
			get { return NSImage.ImageNamed(lineAttributeImageString); }
		}

		[Export("HiddenLineAttributeImage")]
		public bool HiddenLineAttributeImage
		{
			// True for both null and empty names, which would otherwise ask ImageNamed for an
			// image that doesn't exist.
			get { return String.IsNullOrEmpty(lineAttributeImageString); }
		}
		#endregion


		[Export("LineAttributeSelectedIndex")]
		public int LineAttributeSelectedIndex
		{
			get
			{
				// IndexOf returns -1 when the selection isn't in the list, and that maps to Count.
				// For example, with three attributes and no match, the result is 3.
				int index = ViewModel.PropertyViewModelBase.LineAttributeDisplayInfoCollection.IndexOf(ViewModel.PropertyViewModelBase.SelectedLineAttribute);
				if (index == -1)
				{
					//Select(No Select) Item
					index = ViewModel.PropertyViewModelBase.LineAttributeDisplayInfoCollection.Count;
				}
				return index;
			}
			set
			{
				// The value must be below Count. The no-selection index equal to Count isn't a
				// valid position in the collection.
				ViewModel.PropertyViewModelBase.SelectedLineAttribute = ViewModel.PropertyViewModelBase.LineAttributeDisplayInfoCollection[(int)value];
			}
		}

		[Export("LineDashPatternSelectedIndex")]
		public int LineDashPatternSelectedIndex
		{
			get
			{
				int index = ViewModel.PropertyViewModelBase.LinePatternDisplayInfoCollection.IndexOf(ViewModel.PropertyViewModelBase.SelectedLinePattern);
				if (index == -1)
				{
					//Select(No Select) Item
					index = ViewModel.PropertyViewModelBase.LinePatternDisplayInfoCollection.Count;
				}
				return index;
			}
			set
			{
				// An analytics event is recorded on every write, before the pattern changes.
				this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_LineDashPattern, "", 1);

				ViewModel.PropertyViewModelBase.SelectedLinePattern = ViewModel.PropertyViewModelBase.LinePatternDisplayInfoCollection[(int)value];
			}
		}

		[Export("FontSelectedIndex")]
		public int FontSelectedIndex
		{
			get
			{
				// Uses the text settings' stored font index instead of searching the collection.
				// -1 maps to the collection count.
				if (TextObjectFunc.SelectedTextFontIndex != -1)
				{
					return TextObjectFunc.SelectedTextFontIndex;
				}
				else
				{
					//Select(No Select) Item
					return TextObjectFunc.FontCollection.Count;
				}
			}
			set
			{
				// ComboBoxからの設定があった場合にのみ
				PropertyViewUtil.ApplyFontMenuItemStyle(popupButtonFont);

				// Stores the chosen font and then executes SetFontCommand, which applies it.
				TextObjectFunc.SelectedTextFont = TextObjectFunc.FontCollection[(int)value];

				//check is update properties in "Text section"
				TextObjectFunc.SetFontCommand.Execute();
			}
		}

		[Export("StyleSelectedIndex")]
		public int StyleSelectedIndex
		{
			get
			{
				// An invalid font gives 0. A null style gives Count. Otherwise the style is
				// matched by DisplayName, so an equal name in another object still counts. For
				// example, styles Regular and Bold with a selected "Bold" give 1, and an unknown
				// name gives 2.
				if (PropertyViewUtil.IsValidFont(TextObjectFunc.SelectedTextFont))
				{
					if (TextObjectFunc.SelectedTextFontStyle != null)
					{
						int index = TextObjectFunc.TextFontStyleCollection.IndexOf(TextObjectFunc.TextFontStyleCollection.FirstOrDefault(p => p.DisplayName == TextObjectFunc.SelectedTextFontStyle.DisplayName));

						if (index != -1)
						{
							return index;
						}
						else
						{
							//Select(No Select) Item
							return TextObjectFunc.TextFontStyleCollection.Count;
						}
					}
					else
					{
						// This is Select Item
						return TextObjectFunc.TextFontStyleCollection.Count;
					}
				}
				else
				{
					return 0;
				}
			}
			set
			{
				// ComboBoxからの設定があった場合にのみ
				TextObjectFunc.SelectedTextFontStyle = TextObjectFunc.TextFontStyleCollection[(int)value];
			}
		}

		[Export("HorizontalAlignSelectedIndex")]
		public int HorizontalAlignSelectedIndex
		{
			get
			{
				// Same mapping as the line attribute index: a missing selection becomes Count. The
				// vertical and direction getters follow the same rule.
				int index = TextObjectFunc.HorizontalAlignDisplayInfoCollection.IndexOf(TextObjectFunc.SelectedHorizontalAlign);
				if (index == -1)
				{
					//Select(No Select) Item
					index = TextObjectFunc.HorizontalAlignDisplayInfoCollection.Count;
				}
				return index;
			}
			set
			{
				TextObjectFunc.SelectedHorizontalAlign = TextObjectFunc.HorizontalAlignDisplayInfoCollection[(int)value];
			}
		}

		[Export("VerticalAlignSelectedIndex")]
		public int VerticalAlignSelectedIndex
		{
			get
			{
				int index = TextObjectFunc.VerticalAlignDisplayInfoCollection.IndexOf(TextObjectFunc.SelectedVerticalAlign);
				if (index == -1)
				{
					index = TextObjectFunc.VerticalAlignDisplayInfoCollection.Count;
				}
				return index;
			}
			set
			{
				TextObjectFunc.SelectedVerticalAlign = TextObjectFunc.VerticalAlignDisplayInfoCollection[(int)value];
			}
		}

		[Export("PathDirectionSelectedIndex")]
		public int PathDirectionSelectedIndex
		{
			get
			{
				int index = TextObjectFunc.FittingDirectionDisplayInfoCollection.IndexOf(TextObjectFunc.SelectedFittingDirection);
				if (index == -1)
				{
					//Select(No Select) Item
					index = TextObjectFunc.FittingDirectionDisplayInfoCollection.Count;
				}
				return index;
			}
			set
			{
				TextObjectFunc.SelectedFittingDirection = TextObjectFunc.FittingDirectionDisplayInfoCollection[(int)value];
			}
		}

		#region for toolbar
		[Export("FillNSColor")]
		public NSColor FillNSColor
		{
			get
			{
				// The view model stores colors as long values. ColorUtil converts them both ways
				// for the color well bindings.
				return ColorUtil.ConvertNSColorFromlong(ViewModel.PropertyViewModelBase.CurrentFillColor);
			}
			set
			{
				ViewModel.PropertyViewModelBase.CurrentFillColor = ColorUtil.ConvertLongFromNSColor(value);
			}
		}

		[Export("LineNSColor")]
		public NSColor LineNSColor
		{
			get
			{
				return ColorUtil.ConvertNSColorFromlong(ViewModel.PropertyViewModelBase.CurrentLineColor);
			}
			set
			{
				ViewModel.PropertyViewModelBase.CurrentLineColor = ColorUtil.ConvertLongFromNSColor(value);
			}
		}
		#endregion

		[Export("StoneSizeSelectedIndex")]
		public int StoneSizeSelectedIndex
		{
			get
			{
				// A null StoneSize becomes its default value before the search. If that value
				// isn't in the list, or any size doesn't match, the index is Count.
				int index = _rsvm.StoneSizeSSCollection.IndexOf(_rsvm.StoneSize.GetValueOrDefault());
				if (index < 0)
				{
					index = _rsvm.StoneSizeSSCollection.Count;
				}
				return index;
			}
			set
			{
				// The value picks a size straight from the collection, so the no-selection index
				// isn't accepted here.
				_rsvm.StoneSize = _rsvm.StoneSizeSSCollection[(int)value];
			}
		}
		#endregion
	}
}
