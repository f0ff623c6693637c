/*
 * Keeps a Mac property panel in step with a PropertyViewModel: popup buttons for line attribute,
 * dash pattern, font and style; numeric up/down fields; and three collection views for
 * text-on-path alignment and direction. SetBindings fills the menus, binds the numeric fields
 * through MvvmCross fluent bindings and wires the collection data sources. ViewWillAppear syncs
 * the view once, then subscribes to view model events, and ViewWillDisappear removes the same
 * handlers. The handlers raise key-value notifications for the exported properties so XIB bindings
 * re-read them, and re-select popup items. The selected-index properties use the collection's
 * Count as a "no selection" index past the last real item.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;
using ScanCanvas.Text;
using RenveLor.Core.Services;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.CustomControl;
using System.Linq;
using System.ComponentModel;
using RenveLor.Mac.DataSource;

namespace RenveLor.Mac.Views
{
	#region PropertyContentViewController
	[Register("PropertyContentViewController")]
	public partial class PropertyContentViewController : RenveLor.Mac.Views.Base.TextFieldMonitoringViewController
    {
        /// <summary>
        /// The view model behind every exported property and handler. Only the constructor taking a
        /// PropertyViewModel assigns it, so that constructor must be used before the view appears
        /// or binds.
        /// </summary>
        private PropertyViewModel _vm;
        /// <summary>
        /// Width limits for the line width field, applied in SetBindings: 0 to 20. Pierce spacing
        /// limits come from the view model instead.
        /// </summary>
        private int lineWidthMin = 0;
        private int lineWidthMax = 20;
        /// <summary>
        /// Character spacing limits, applied in SetBindings: -30 to 360, so negative spacing is
        /// allowed.
        /// </summary>
        private int charaSpacingMax = 360;
        private int charaSpacingMin = -30;
        #region Constructors
        // Called when created from unmanaged code
        public PropertyContentViewController (nint handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public PropertyContentViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        // Call to load from the XIB/NIB file
        public PropertyContentViewController () : base ("PropertyContentView", NSBundle.MainBundle)
        {
            Initialize ();
        }

		/// <summary>
		/// The only constructor that sets _vm. It loads the same "PropertyContentView" nib as the
		/// parameterless one.
		/// </summary>
		public PropertyContentViewController(PropertyViewModel vm) : base("PropertyContentView", NSBundle.MainBundle)
        {
			_vm = vm;
            Initialize();
        }

        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion

        /// <summary>
        /// Hides the base View with a typed cast, so the loaded root view must be a
        /// PropertyContentView.
        /// </summary>
        public PropertyContentView View {get{return (PropertyContentView)base.View;}}

        /// <summary>
        /// Re-read from the view model on every access rather than cached, so it always returns the
        /// view model's current text function object.
        /// </summary>
        PropertyViewModelBase.TextObjectFunction TextObjectFunc {get{return _vm.PropertyViewModelBase.TextObjectFunc;}}
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

            // Installs the menu delegate on every appearance, giving it the style callback used to
            // format font menu items.
            popupButtonFont.Menu.Delegate = new PopupMenuDelegate(popupButtonFont, PropertyViewUtil.ApplyFontMenuItemStyle);

            // Runs both handlers before subscribing so the panel shows the current state at once.
            // A null event argument makes PropertyViewModelBase_PropertyChanged rebuild everything
            // it handles. ViewModel_PropertyChanged ignores its arguments.
            this.ViewModel_PropertyChanged(null, null);
            this.PropertyViewModelBase_PropertyChanged(null, null);
            // Builds the font menu and then the style menu, which depends on the selected font.
            this.updateFontList();
            // Each of these four subscriptions is removed in ViewWillDisappear, so repeated appear
            // and disappear cycles keep at most one handler attached per event.
            this._vm.PropertyChanged += ViewModel_PropertyChanged;
            this._vm.PropertyViewModelBase.PropertyChanged += PropertyViewModelBase_PropertyChanged;
            this.TextObjectFunc.PropertyChanged += PropertyViewModelBase_TextObjectFunc_PropertyChanged;
            this._vm.CanvasViewModel.ToolModeChanged += CanvasViewModel_ToolModeChanged;
		}

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Styles the font menu items again once the view is on screen.
            PropertyViewUtil.ApplyFontMenuItemStyle(popupButtonFont, false);
        }

        public override void ViewWillDisappear ()
		{
			// Unsubscribes in the same four places ViewWillAppear subscribed, before the base
			// call.
			this._vm.PropertyChanged -= ViewModel_PropertyChanged;
            this._vm.PropertyViewModelBase.PropertyChanged -= PropertyViewModelBase_PropertyChanged;
            this.TextObjectFunc.PropertyChanged -= PropertyViewModelBase_TextObjectFunc_PropertyChanged;
            _vm.CanvasViewModel.ToolModeChanged -= CanvasViewModel_ToolModeChanged;
           

			base.ViewWillDisappear ();
		}

        /// <summary>
        /// A tool mode change can change which controls are enabled. It re-notifies the enable
        /// flags and re-selects the line menus. The collection views are reloaded so their cells
        /// re-query the enabled closures given in SetBindings.
        /// </summary>
        void CanvasViewModel_ToolModeChanged()
        {
            WillChangeValue("EnableForProperty");
            DidChangeValue("EnableForProperty");
            WillChangeValue("EnableForTextProperty");
            DidChangeValue("EnableForTextProperty");

            this.selectLineAttribute();
            this.selectLineDashPattern();
            this.collectionHorizontalAlign.ReloadData();
            this.collectionVerticalAlign.ReloadData();
            this.collectionPathDirection.ReloadData();
        }

        void PropertyViewModelBase_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            // A null argument means "refresh all". For example, a change to
            // "PierceSpacingIsVisible" only re-notifies IsHiddenPierceSpacing, and the line
            // attribute menu is left alone.
            if (e == null || ((e != null ? e.PropertyName : null) == "LineAttributeDisplayInfoCollection"))
            {
                // The menu is rebuilt before selecting, because selection depends on the new item
                // count.
                PropertyViewUtil.MakeLineAttributeList(popupButtonLineAttribute, _vm.PropertyViewModelBase);
                this.selectLineAttribute();
            }
            if (e == null || ((e != null ? e.PropertyName : null) == "PierceSpacingIsVisible"))
            {
                // IsHiddenPierceSpacing is the negation of PierceSpacingIsVisible, so bindings
                // must be told when the source flag changes.
                WillChangeValue("IsHiddenPierceSpacing");
                DidChangeValue("IsHiddenPierceSpacing");
            }
        }

        void PropertyViewModelBase_TextObjectFunc_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            // Reads e.PropertyName directly, so unlike the other handlers this one must be called
            // with a non-null argument.
            if (e.PropertyName == "FontCollection")
            {
                this.updateFontList();
            }
            else if (e.PropertyName == "TextFontStyleCollection" || 
                     e.PropertyName == "SelectedTextFontIndex" )
            {
                // A new font or style set needs the font re-selected first. Only then is the style
                // menu rebuilt for that font.
                this.selectFont();
                this.updateFontStyleList();
            }
            else if (e.PropertyName == "SelectedHorizontalAlign")
			{
				// Reloading makes the data source call its selection closure again, which shows
				// the new highlighted item.
				collectionHorizontalAlign.ReloadData();
			}
			else if (e.PropertyName == "SelectedVerticalAlign")
			{
				collectionVerticalAlign.ReloadData();
			}
			else if (e.PropertyName == "SelectedFittingDirection")
			{
				collectionPathDirection.ReloadData();
			}
            else
            {
                // Any other property change, such as the selected style itself, just re-selects
                // the style menu item.
                this.selectStyle();
            }
        }
		/// <summary>
		/// Ignores both arguments and refreshes every dependent binding and menu, so it runs for
		/// any view model change and for the initial sync.
		/// </summary>
		void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			WillChangeValue("EnableForProperty");
			DidChangeValue("EnableForProperty");

            WillChangeValue("EnableForLineProperty");
            DidChangeValue("EnableForLineProperty");
            WillChangeValue("EnableForLineAttribute");
            DidChangeValue("EnableForLineAttribute");
            WillChangeValue("EnableForFillColor");
		    DidChangeValue("EnableForFillColor");
            WillChangeValue("PierceSpacingVisible");
            DidChangeValue("PierceSpacingVisible");
            WillChangeValue("EnableForTextProperty");
            DidChangeValue("EnableForTextProperty");
            WillChangeValue("FillNSColor");
            DidChangeValue("FillNSColor");
            WillChangeValue("LineNSColor");
            DidChangeValue("LineNSColor");

            this.selectLineAttribute();
		    this.selectLineDashPattern();
            this.selectFont();
            this.updateFontStyleList();
			collectionHorizontalAlign.ReloadData();
			collectionVerticalAlign.ReloadData();
			collectionPathDirection.ReloadData();
            // Calls the TextFieldMonitoringViewController helper after each change to take the
            // first responder away from a text field.
            this.RemoveFirstResponderFromTextField();
		}

        /// <summary>
        /// Order matters: rebuild the items, let selectFont add or remove the no-selection entry,
        /// select the index, then rebuild styles for that font.
        /// </summary>
        void updateFontList()
        {
            PropertyViewUtil.MakeFontList(popupButtonFont, _vm.PropertyViewModelBase);
            selectFont();
            popupButtonFont.SelectItem(FontSelectedIndex);
            this.updateFontStyleList();
        }

        /// <summary>
        /// Rebuilds the style menu the same way, then restyles the font menu items.
        /// </summary>
        void updateFontStyleList()
        {
            PropertyViewUtil.MakeStyleList(popupButtonStyle, _vm.PropertyViewModelBase);
            this.selectStyle();
            this.popupButtonStyle.SelectItem(StyleSelectedIndex);
            PropertyViewUtil.ApplyFontMenuItemStyle(popupButtonFont, false);
        }



    #region Binding
    /// <summary>
    /// Sets the bindings.
    /// </summary>
    /// <param name="bindingSet">Binding set.</param>
		public void SetBindings(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<PropertyViewController,PropertyViewModel> bindingSet = null)
		{
            //Line attribute setting
            PropertyViewUtil.MakeLineAttributeList(popupButtonLineAttribute, _vm.PropertyViewModelBase);
            // selectLineAttribute runs before SelectItem so that a no-selection entry exists when
            // the index returned is Count.
            selectLineAttribute();
            popupButtonLineAttribute.SelectItem(this.getLineAttributeSelectedIndex()); 

            //Line dash pattern
            PropertyViewUtil.MakeLinePatternList(popupButtonLineDashPattern,_vm.PropertyViewModelBase, 65d);
            // Dash pattern follows the same rebuild, manage, select sequence with a 65-point
            // preview width argument.
            selectLineDashPattern();
            popupButtonLineDashPattern.SelectItem(this.getLineDashPatternSelectedIndex());

            //font
            PropertyViewUtil.MakeFontList(popupButtonFont, _vm.PropertyViewModelBase);
            // Only raises the FontSelectedIndex notification here. The popup gets its explicit
            // SelectItem later in updateFontList.
            selectFont();

            //Line width
            numericUpDownLineWidth.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.PropertyViewModelBase.LineThicknessValue)
                .With(v => v.Enabled, _vm => _vm.PropertyViewModelBase.ShouldEnableForLineProperty);
            // Limits are set after binding and are fixed, unlike pierce spacing, whose limits are
            // bound.
            numericUpDownLineWidth.MaxValue = lineWidthMax;
            numericUpDownLineWidth.MinValue = lineWidthMin;
            numericUpDownLineWidth.Unit = RenveLor.Resources.Strings.Resources.LABEL_UNIT_POINT;
            numericUpDownLineWidth.ToolTip = RenveLor.Resources.Strings.Resources.TOOLTIP_LINE_WIDTH;

            //Character spacing
            numericUpDownCharaSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.PropertyViewModelBase.TextObjectFunc.LetterSpacing)
                .With(v => v.Enabled, _vm => _vm.PropertyViewModelBase.ShouldEnableForCharaSpacing);
            numericUpDownCharaSpacing.MaxValue = charaSpacingMax;
            numericUpDownCharaSpacing.MinValue = charaSpacingMin;
            // Keeps the spacing value visible even while the field is disabled.
            numericUpDownCharaSpacing.Controller.ShouldShowValueInDisable = true;
            numericUpDownCharaSpacing.ToolTip = RenveLor.Resources.Strings.Resources.TOOLTIP_CHARA_SPACING;

            //Pierce spacing
            this.numericUpDownPierceSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.PropertyViewModelBase.PierceSpacingValue)
                .With(v => v.MaxValue, _vm => _vm.PropertyViewModelBase.PierceSpacingMaxValue)
                .With(v => v.MinValue, _vm => _vm.PropertyViewModelBase.PierceSpacingMinValue)
                .With(v => v.Step, _vm => _vm.PropertyViewModelBase.PierceSpacingStep)
                .With(v => v.Unit, _vm => _vm.PropertyViewModelBase.Unit)
                .With(v => v.Decimal, _vm => _vm.PropertyViewModelBase.Decimal)
                .With(v => v.Enabled, _vm => _vm.PropertyViewModelBase.ShouldEnableForPierceSpacing);
            // Pierce spacing gets its value, range, step, unit, decimals and enabled state from
            // bindings, so the view model alone controls them.
            numericUpDownPierceSpacing.ToolTip = RenveLor.Resources.Strings.Resources.TOOLTIP_PIERCE_SPACING;

            //Delay
            numericUpDownPierceSpacing.Delay = 200ul;

			// Registers the cell controller under the "ControlItem" identifier for this collection
			// view.
			collectionHorizontalAlign.RegisterClassForItem(typeof(RenveLor.Mac.Views.Cell.ControlItemController), "ControlItem");
			// The data source gets the display info list plus two closures. They are evaluated
			// when the view reloads, which is why the handlers call ReloadData after a selection
			// or enable change.
			collectionHorizontalAlign.DataSource = new PathFittingDataSource<AlignPosition>(this.TextObjectFunc.HorizontalAlignDisplayInfoCollection,()=>{return this.TextObjectFunc.SelectedHorizontalAlign;}, ()=>{return EnableForPathFittingProperty;});
			// The delegate passes back an item index, which is mapped into the same display list
			// to set the selection. An index outside the list would throw.
			collectionHorizontalAlign.Delegate = new PathFittingModeDelegate((i)=>{this.TextObjectFunc.SelectedHorizontalAlign = this.TextObjectFunc.HorizontalAlignDisplayInfoCollection[i];},collectionHorizontalAlign);

			collectionVerticalAlign.RegisterClassForItem(typeof(RenveLor.Mac.Views.Cell.ControlItemController), "ControlItem");
			collectionVerticalAlign.DataSource = new PathFittingDataSource<GeometryPosition>(this.TextObjectFunc.VerticalAlignDisplayInfoCollection,()=>{return this.TextObjectFunc.SelectedVerticalAlign;}, ()=>{return EnableForPathFittingProperty;});
			collectionVerticalAlign.Delegate = new PathFittingModeDelegate((i)=>{this.TextObjectFunc.SelectedVerticalAlign = this.TextObjectFunc.VerticalAlignDisplayInfoCollection[i];},collectionVerticalAlign);

			collectionPathDirection.RegisterClassForItem(typeof(RenveLor.Mac.Views.Cell.ControlItemController), "ControlItem");
			collectionPathDirection.DataSource = new PathFittingDataSource<FittingDirection>(this.TextObjectFunc.FittingDirectionDisplayInfoCollection,()=>{return this.TextObjectFunc.SelectedFittingDirection;}, ()=>{return EnableForPathFittingProperty;});
			collectionPathDirection.Delegate = new PathFittingModeDelegate((i)=>{this.TextObjectFunc.SelectedFittingDirection = this.TextObjectFunc.FittingDirectionDisplayInfoCollection[i];},collectionPathDirection);

            //About Color panel
            NSColorPanel.SharedColorPanel.ShowsAlpha = true;
            // These settings affect the shared, application-wide color panel: alpha is shown, and
            // colors are sent only when picking ends, not continuously.
            NSColorPanel.SharedColorPanel.Continuous = false;
		}

        /// <summary>
        /// Passes null as the selection when ShouldEnableForProperty is false, so the popup shows
        /// its no-selection entry. This matches getLineAttributeSelectedIndex, which then returns
        /// Count.
        /// </summary>
        void selectLineAttribute()
        {
            PropertyViewUtil.ManageNoselectionItem((this._vm.PropertyViewModelBase.ShouldEnableForProperty)?
                       _vm.PropertyViewModelBase.SelectedLineAttribute:null,
                       _vm.PropertyViewModelBase.LineAttributeDisplayInfoCollection.Count,
                       popupButtonLineAttribute);
            this.WillChangeValue("LineAttributeSelectedIndex");
            this.DidChangeValue("LineAttributeSelectedIndex");
            // Selects after the notification so the popup matches the recomputed index.
            popupButtonLineAttribute.SelectItem(LineAttributeSelectedIndex);
        }

        /// <summary>
        /// Unlike the line attribute, no enable check is done here. The popup item is selected by
        /// the callers, not here.
        /// </summary>
        void selectLineDashPattern()
        {
            PropertyViewUtil.ManageNoselectionItem(_vm.PropertyViewModelBase.SelectedLinePattern, 
                                                   _vm.PropertyViewModelBase.LinePatternDisplayInfoCollection.Count,
                                                   popupButtonLineDashPattern);
            this.WillChangeValue("LineDashPatternSelectedIndex");
            this.DidChangeValue("LineDashPatternSelectedIndex");
        }
        
        void selectFont()
        {
            PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedTextFont, 
            TextObjectFunc.FontCollection.Count, 
            popupButtonFont);
            this.WillChangeValue("FontSelectedIndex");
            this.DidChangeValue("FontSelectedIndex");
        }
        /// <summary>
        /// A font that is not valid has no usable style list. The notification still fires, then
        /// the style menu is emptied, and StyleSelectedIndex reports 0 in that case.
        /// </summary>
        void selectStyle()
        {
            var isValg = PropertyViewUtil.IsValidFont(TextObjectFunc.SelectedTextFont);
            if(isValg)
            {
                PropertyViewUtil.ManageNoselectionItem(TextObjectFunc.SelectedTextFontStyle, 
                TextObjectFunc.TextFontStyleCollection.Count,
                popupButtonStyle);
            }
            this.WillChangeValue("StyleSelectedIndex");
            this.DidChangeValue("StyleSelectedIndex");
            if(!isValg)
            {
                popupButtonStyle.RemoveAllItems();
            }
        }
    #endregion

    #region TextFiled control
    /// <summary>
    /// Only line width and character spacing are handed to the base class's text field monitoring.
    /// Pierce spacing is not in the list.
    /// </summary>
    protected override  System.Collections.Generic.IEnumerable<NumericUpDownView> InitializeTextFields()
    {
        var list = new NumericUpDownView[]
        {
            numericUpDownLineWidth,
            numericUpDownCharaSpacing
        };
        return list;
    }
    #endregion
    #region Export
        [Export("ShowFontPanel")]
        public void ShowFontPanel()
        {
            // The argument true makes the shared font manager create the panel if it does not
            // exist yet. It is then centered and brought to front.
            var fontPanel = NSFontManager.SharedFontManager.FontPanel(true);
            (fontPanel as NSWindow).Center();
            (fontPanel as NSWindow).MakeKeyAndOrderFront(this);
        }
        /// <summary>
        /// The tooltip and label properties are exported for XIB bindings and return localized
        /// resource strings on each read.
        /// </summary>
        [Export("ToolTipOperation")]
        public string ToolTipOperation{get{return RenveLor.Resources.Strings.Resources.TITLE_OPERATION;}}
        [Export("ToolTipFillColor")]
        public string ToolTipFillColor{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_FILL_COLOR;}}
        [Export("ToolTipLineColor")]
        public string ToolTipLineColor{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_LINE_COLOR;}}
        [Export("ToolTipLineDash")]
        public string ToolTipLineDash{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_LINE_DASH;}}
        [Export("ToolTipTextFont")]
        public string ToolTipTextFont{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_TEXT_FONT;}}
        [Export("ToolTipCharaSpacing")]
        public string ToolTipCharaSpacing{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_CHARA_SPACING;}}
        [Export("ToolTipFont")]
        public string ToolTipFont{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_TEXT_FONT;}}
        [Export("ToolTipStyle")]
        public string ToolTipStyle{get{return RenveLor.Resources.Strings.Resources.TOOLTIP_TEXT_STYLE;}}

        [ExportAttribute("TitleOperation")]
        public string TitleOperation {get{return RenveLor.Resources.Strings.Resources.TITLE_OPERATION;}}
        
        [ExportAttribute("TitleColor")]
        public string TitleColor {get{return RenveLor.Resources.Strings.Resources.TITLE_COLOR;}}

        [ExportAttribute("LabelFill")]
        public string LabelFill {get{return RenveLor.Resources.Strings.Resources.LABEL_FILL;}}
        
        [ExportAttribute("LabelLine")]
        public string LabelLine {get{return RenveLor.Resources.Strings.Resources.LABEL_LINE;}}
        
        [ExportAttribute("TitleLine")]
        public string TitleLine {get{return RenveLor.Resources.Strings.Resources.TITLE_LINE;}}
        
        [ExportAttribute("LabelWidth")]
        public string LabelWidth {get{return RenveLor.Resources.Strings.Resources.LABEL_WIDTH;}}

        [ExportAttribute("LabelDashPattern")]
        public string LabelDashPattern {get{return RenveLor.Resources.Strings.Resources.LABEL_DASH_PATTERN;}}
        
        [ExportAttribute("TitleText")]
        public string TitleText {get{return RenveLor.Resources.Strings.Resources.TITLE_TEXT;}}

        [ExportAttribute("LabelFont")]
        public string LabelFont {get{return RenveLor.Resources.Strings.Resources.LABEL_FONT;}}

        [ExportAttribute("LabelFontStyle")]
        public string LabelFontStyle {get{return RenveLor.Resources.Strings.Resources.LABEL_STYLE;}}

        [ExportAttribute("LabelCharaSpacing")]
        public string LabelCharaSpacing {get{return RenveLor.Resources.Strings.Resources.LABEL_CHARACTER_SPACING;}}

        /// <summary>
        /// The enable flags read through to the view model without notifying on their own. The
        /// handlers above must raise their key-value notifications.
        /// </summary>
        [ExportAttribute("EnableForProperty")]
        public bool EnableForProperty { get {return _vm.PropertyViewModelBase.ShouldEnableForProperty;}}

        [ExportAttribute("EnableForLineProperty")]
        public bool EnableForLineProperty { get {return _vm.PropertyViewModelBase.ShouldEnableForLineProperty;}}

        [ExportAttribute("EnableForLineAttribute")]
        public bool EnableForLineAttribute { get {return _vm.PropertyViewModelBase.ShouldEnableForLineAttribute;}}

        [ExportAttribute("EnableForFillColor")]
        public bool EnableForFillColor { get {return _vm.PropertyViewModelBase.ShouldEnableForFillColor;}}

        [ExportAttribute("EnableForTextProperty")]
        public bool EnableForTextProperty { get {return _vm.PropertyViewModelBase.ShouldEnableForTextProperty;}}

        [ExportAttribute("EnableForPathFittingProperty")]
        public bool EnableForPathFittingProperty { get {return _vm.PropertyViewModelBase.ShouldEnableForPathFittingProperty;}}

        /// <summary>
        /// The getter can return Count as the no-selection index. The setter indexes the collection
        /// directly, so writing Count would be out of range.
        /// </summary>
        [ExportAttribute("LineAttributeSelectedIndex")]
        public int LineAttributeSelectedIndex
        {
            get
            {
                return getLineAttributeSelectedIndex();
            }
            set
            {
				_vm.PropertyViewModelBase.SelectedLineAttribute = this._vm.PropertyViewModelBase.LineAttributeDisplayInfoCollection[value];
            }
        }

        int getLineAttributeSelectedIndex()
        {
            // Example: with 3 attributes and a selection that is not in the list, IndexOf gives -1
            // and the method returns 3, the no-selection entry. If the panel is disabled, idx is
            // forced to -1 and the result is also 3.
            int idx = _vm.PropertyViewModelBase.ShouldEnableForProperty?_vm.PropertyViewModelBase.LineAttributeDisplayInfoCollection.IndexOf(_vm.PropertyViewModelBase.SelectedLineAttribute):-1;
            if(idx != -1)
            {
                return idx;
            }
            return _vm.PropertyViewModelBase.LineAttributeDisplayInfoCollection.Count();
        }

	    /// <summary>
	    /// Same Count sentinel as the line attribute version, but with no enable check.
	    /// </summary>
	    int getLineDashPatternSelectedIndex()
	    {
	        int idx = _vm.PropertyViewModelBase.LinePatternDisplayInfoCollection.IndexOf(_vm.PropertyViewModelBase.SelectedLinePattern);
	        if (idx != -1)
	        {
	            return idx;
	        }
	        return _vm.PropertyViewModelBase.LinePatternDisplayInfoCollection.Count();

	    }


        [ExportAttribute("LineDashPatternSelectedIndex")]
        public int LineDashPatternSelectedIndex
        {
            get
            {
                return getLineDashPatternSelectedIndex();
            }
            set
            {
                // Every write records an analytics event first, then assigns the pattern chosen by
                // index.
                RenveLor.Core.CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
                    GoogleAnalyticsConsts.GACategory_PC_Main,
                    GoogleAnalyticsConsts.GAAction_LineDashPattern,
                    "", 1);

                _vm.PropertyViewModelBase.SelectedLinePattern = this._vm.PropertyViewModelBase.LinePatternDisplayInfoCollection[value];
            }
        }

        [ExportAttribute("LabelPierceSpacing")]
        public string LabelPierceSpacing {get{
                return RenveLor.Resources.Strings.Resources.LABEL_PIERCE_SPACING;
            }
        }

        [ExportAttribute("LabelHorizontalAlign")]
        public string LabelHorizontalAlign {get{return RenveLor.Resources.Strings.Resources.LABEL_HORIZONTAL_ALIGNMENT;}}
        
        [ExportAttribute("LabelVerticalAlign")]
        public string LabelVerticalAlign {get{return RenveLor.Resources.Strings.Resources.LABEL_VERTICAL_ALIGNMENT;}}
                
        [ExportAttribute("LabelPathDirection")]
        public string LabelPathDirection {get{return RenveLor.Resources.Strings.Resources.LABEL_PATH_DIRECTION;}}
        
        [ExportAttribute("IsHiddenPierceSpacing")]
        public bool IsHiddenPierceSpacing {get{return !_vm.PropertyViewModelBase.PierceSpacingIsVisible;}}

        [ExportAttribute("FontSelectedIndex")]
        public int FontSelectedIndex
        {
            get
            {
                // The text function's own index is used. A value of -1 maps to Count, the
                // no-selection entry.
                if(TextObjectFunc.SelectedTextFontIndex != -1)
                {
                    return TextObjectFunc.SelectedTextFontIndex;
                }
                return TextObjectFunc.FontCollection.Count();
            }
            set
            {
                TextObjectFunc.SelectedTextFont = TextObjectFunc.FontCollection[value];
                // Setting the font alone does not apply it. The command is executed after each
                // write.
                TextObjectFunc.SetFontCommand.Execute();
            }
        }

        [ExportAttribute("StyleSelectedIndex")]
        public int StyleSelectedIndex
        {
            get
            {
                // Returns 0 for a font that is not valid, matching selectStyle, which empties the
                // menu then.
                if(!PropertyViewUtil.IsValidFont(TextObjectFunc.SelectedTextFont))
                {
                    return 0;
                }
                if(TextObjectFunc.SelectedTextFontStyle == null)
                {
                    return TextObjectFunc.TextFontStyleCollection.Count();
                }
                // Matches by DisplayName rather than by reference, so a style object from a
                // rebuilt collection is still found. Example: the selected "Bold" instance is
                // matched to the new list's "Bold" at its index. With no match, IndexOf(null)
                // gives -1 and Count is returned.
                var selectedItem = TextObjectFunc.TextFontStyleCollection.FirstOrDefault((FontTypefaceInfo p) => p.DisplayName == TextObjectFunc.SelectedTextFontStyle.DisplayName);
                int idx = TextObjectFunc.TextFontStyleCollection.IndexOf(selectedItem);
                if(idx != -1)
                {
                    return idx;
                }
                return TextObjectFunc.TextFontStyleCollection.Count();
            }
            set
            {
                // The index is used directly, so the Count no-selection index must not be written
                // back.
                TextObjectFunc.SelectedTextFontStyle = TextObjectFunc.TextFontStyleCollection[value];
            }
        }

        [ExportAttribute("FillNSColor")]
        public NSColor FillNSColor
        {
			// Colors are stored as long values in the view model and converted on every get and
			// set. FillNSColor and LineNSColor are re-notified from ViewModel_PropertyChanged.
			get {return ColorUtil.ConvertNSColorFromlong(_vm.PropertyViewModelBase.CurrentFillColor);}
			set {_vm.PropertyViewModelBase.CurrentFillColor = ColorUtil.ConvertLongFromNSColor(value);}
        }
        [ExportAttribute("LineNSColor")]
        public NSColor LineNSColor
        {
            get {return ColorUtil.ConvertNSColorFromlong(_vm.PropertyViewModelBase.CurrentLineColor);}
            set {_vm.PropertyViewModelBase.CurrentLineColor = ColorUtil.ConvertLongFromNSColor(value);}
        }

    #endregion

   

    /// <summary>
    /// Popup action. The setter is only called when the chosen index differs from the current one,
    /// so choosing the same font again does not re-run SetFontCommand.
    /// </summary>
    partial void fontSelected (NSObject sender)
    {
        if(FontSelectedIndex != (int)popupButtonFont.IndexOfSelectedItem)
        {
            FontSelectedIndex = (int)popupButtonFont.IndexOfSelectedItem;
        }
    }
}
    #endregion
}
