/*
 * Backs a property panel for the current canvas selection: line pattern, cut/draw attribute,
 * stroke thickness, pierce spacing, line and fill colours, and, through the nested
 * TextObjectFunction, font, typeface, letter spacing and path-fitting alignment. Getters read
 * values from the selection with LayerTreeCollection.GetProperty, filtered through
 * GetValueIfAvailiable, and convert them with UnitManager. Setters send changes to
 * Manager.SCObjectImpl or TextObjectImpl, many inside a HistoryProhibitManager scope. The
 * constructor registers PropertiesChanged as this instance's entry in ViewUpdateTimingManager.
 * Canvas messages and CanvasViewModel events are hooked only after the canvas manager reports it
 * is initialized, and each of them asks for a refresh through UpdateViewIfNeeded. The finalizer
 * undoes these registrations.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using ScanCanvas;
using static ScanCanvas.Figure.LineProperty;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using static ScanCanvas.Geometry.UnitConverter;
using Debug = System.Diagnostics.Debug;
using ScanCanvas.Text;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.CanvasDrawMessages;
using ScanCanvas.Messages;
using TORMENEX.Core.Utils;
using TORMENEX.Core.Command;
using ScanCanvas.Geometry;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// プロパティ表示用ViewModelの基底クラスです
    /// </summary>
    public class PropertyViewModelBase : MvxViewModel
    {
        /// <summary>
        /// Resolved once in the constructor. The colour service is used by both pick commands, and
        /// the line pattern service fills LinePatternDisplayInfoCollection.
        /// </summary>
        IColorPickerService colorPickerService;
        ILinePatternService linePatternService;
        /// <summary>
        /// Used only for event tracking. The property setters and commands send one event per
        /// accepted change.
        /// </summary>
        IGoogleAnalyticsService gaService;

        /// <summary>
        /// Text-related state shares the same CanvasViewModel. PropertiesChanged updates it before
        /// anything else is raised.
        /// </summary>
        public TextObjectFunction TextObjectFunc { get; private set; }

        /// <summary>
        /// Called from PropertiesChanged after the text state is refreshed and before all
        /// properties are raised, so a handler sees the new text state but old bindings.
        /// </summary>
        public Action OnPropertiesChanged;

        MvxMessageReceiver<UnitSettingUpdatedMessage> unitMessageReceiver;
        /// <summary>
        /// Stays null until CanvasViewModel_OnManagerInitialized runs, because it is built on
        /// Manager. The finalizer therefore disposes it with a null-conditional call.
        /// </summary>
        CanvasDrawMessageReceiver canvasDrawMessageReceiver;

        public CanvasViewModel CanvasViewModel { get; private set; }
        /// <summary>
        /// Reads CanvasViewModel.CanvasManager on every access, so it reflects whatever manager the
        /// canvas holds at call time.
        /// </summary>
        Manager Manager { get { return CanvasViewModel.CanvasManager; } }

        /// <summary>
        /// ViewModelBaseのコンストラクター
        /// </summary>
        public PropertyViewModelBase(CanvasViewModel canvasViewModel)
        {
            // Stored first because the unit handler, TextObjectFunction and the event hookup below
            // all go through CanvasViewModel.
            this.CanvasViewModel = canvasViewModel;

            unitMessageReceiver = new MvxMessageReceiver<UnitSettingUpdatedMessage>((message) =>
            {
                // The handler casts the sender to EditAreaViewModel, so a message sent by any
                // other type throws InvalidCastException here.
                var view = (EditAreaViewModel)message.Sender;
                RaisePropertyChangedByUnit(view.SelectedUnit.ModelValue);
            });

            this.TextObjectFunc = new TextObjectFunction(canvasViewModel);

            this.colorPickerService = Mvx.Resolve<IColorPickerService>();
            this.linePatternService = Mvx.Resolve<ILinePatternService>();
            this.gaService = CDI.Resolve<IGoogleAnalyticsService>();

            // A snapshot taken at construction. SelectedLinePattern matches against this list, so
            // patterns added to the service later are not offered.
            this.LinePatternDisplayInfoCollection = new ObservableCollection<LinePatternDisplayInfo>(this.linePatternService.GetLinePatternDisplayInfoList());

            // Work that needs Manager is deferred to this handler.
            this.CanvasViewModel.OnManagerInitialized += CanvasViewModel_OnManagerInitialized;

            // Registers PropertiesChanged under this instance. Later UpdateViewIfNeeded(this)
            // calls refer to this entry, and the finalizer removes it.
            ViewUpdateTimingManager.Instance.UpdateViewProcessDic.Add(this, PropertiesChanged);
        }

        /// <summary>
        /// キャンバスマネージャの初期化後に行う処理
        /// </summary>
        void CanvasViewModel_OnManagerInitialized()
        {
            // Created here and not in the constructor because it needs Manager, which exists only
            // once the canvas manager is initialized.
            this.canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(Manager, this);
            // Group property-change messages are filtered inside the handler so only SetValue
            // operations trigger a refresh. The numeric arguments passed with each registration
            // are kept as given.
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionGroupMessage_ChangeProperty>(SelectionGroupChangePropertyMessageReceiver, 1600);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_Changed>(SelectionChangePropertyMessageReceiver, 600);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_ChangedByLibray>(SelectionChangeByLibraryMessageReceiver, 605);

            // These canvas events are hooked only after initialization. Any of them firing earlier
            // does not reach this instance.
            this.CanvasViewModel.TextEditModeChanged += CanvasViewModelTextEditModeChanged;
            this.CanvasViewModel.ElementModeChanged += CanvasViewModel_ElementModeChanged;
            this.CanvasViewModel.SelectionElementChanged += CanvasViewModelSelectionElementChanged;

            // Requests a first refresh so the panel reflects the selection that exists at the
            // moment the manager becomes ready.
            ViewUpdateTimingManager.Instance.UpdateViewIfNeeded(this);
        }

        /// <summary>
        /// Reverses the registrations made in the constructor and in
        /// CanvasViewModel_OnManagerInitialized: it disposes the message receiver, unhooks the
        /// three canvas events and drops the update entry.
        /// </summary>
        ~PropertyViewModelBase()
        {
            canvasDrawMessageReceiver?.Dispose();
            this.CanvasViewModel.SelectionElementChanged -= CanvasViewModelSelectionElementChanged;
            this.CanvasViewModel.TextEditModeChanged -= CanvasViewModelTextEditModeChanged;
            this.CanvasViewModel.ElementModeChanged -= CanvasViewModel_ElementModeChanged;

            ViewUpdateTimingManager.Instance.UpdateViewProcessDic.Remove(this);
        }

        void SelectionGroupChangePropertyMessageReceiver(SelectionGroupMessage_ChangeProperty msg)
        {
            // Every operation other than SetValue is ignored, so only writes to a group property
            // refresh the panel.
            if (msg.Operation != ChangePropOperation.SetValue)
                return;    //setのみに反応
            ViewUpdateTimingManager.Instance.UpdateViewIfNeeded(this);
        }

        void SelectionChangePropertyMessageReceiver(SelectionMessage_Changed msg)
        {
            // Both selection message kinds, direct and library-driven, are routed through
            // SelectionChangeProc so they refresh the panel the same way.
            SelectionChangeProc();
        }

        void SelectionChangeByLibraryMessageReceiver(SelectionMessage_ChangedByLibray msg)
        {
            SelectionChangeProc();
        }

        void SelectionChangeProc()
        {
            // Only asks for a refresh; ViewUpdateTimingManager decides whether PropertiesChanged
            // actually runs.
            ViewUpdateTimingManager.Instance.UpdateViewIfNeeded(this);
        }

        /// <summary>
        /// 選択要素が変更されたとき
        /// </summary>
        virtual protected void CanvasViewModelSelectionElementChanged()
        {
            // Virtual so derived panels can react to selection changes. An override that skips the
            // base call also skips the refresh request.
            ViewUpdateTimingManager.Instance.UpdateViewIfNeeded(this);
        }

        /// <summary>
        /// 変化時の処理
        /// </summary>
        void CanvasViewModelTextEditModeChanged()
        {
            ViewUpdateTimingManager.Instance.UpdateViewIfNeeded(this);
        }

        /// <summary>
        /// 変化時の処理
        /// </summary>
        void CanvasViewModel_ElementModeChanged()
        {
            ViewUpdateTimingManager.Instance.UpdateViewIfNeeded(this);
        }

        /// <summary>
        /// Re-raises only the values that depend on the display unit. Converted values such as
        /// PierceSpacingValue change with the unit even though the model does not.
        /// </summary>
        void RaisePropertyChangedByUnit(Unit toUnit)
        {
            this.RaisePropertyChanged(() => this.PierceSpacingStep);
            this.RaisePropertyChanged(() => this.Decimal);
            this.RaisePropertyChanged(() => this.Unit);

            // The order of the range notifications depends on the target unit. For Pix the minimum
            // is raised first; otherwise the maximum is raised first, with the value always in the
            // middle. Keep this order when adding range properties.
            if (toUnit == ScanCanvas.Geometry.UnitConverter.Unit.Pix)
            {
                this.RaisePropertyChanged(() => this.PierceSpacingMinValue);
                this.RaisePropertyChanged(() => this.PierceSpacingValue);
                this.RaisePropertyChanged(() => this.PierceSpacingMaxValue);
            }
            else
            {
                this.RaisePropertyChanged(() => this.PierceSpacingMaxValue);
                this.RaisePropertyChanged(() => this.PierceSpacingValue);
                this.RaisePropertyChanged(() => this.PierceSpacingMinValue);
            }
        }

        /// <summary>
        /// プロパティ変化時の処理
        /// </summary>
        virtual protected void PropertiesChanged()
        {
            // Text state is refreshed first so that the RaiseAllPropertiesChanged below, and any
            // OnPropertiesChanged handler, read the updated font fields.
            this.TextObjectFunc.SelectedObjectChanged(isNoSelect(), IsTextEditMode(), isIncludeNontext());

            if (OnPropertiesChanged != null)
                OnPropertiesChanged();

            this.RaiseAllPropertiesChanged();

            // Runs after all properties are raised, so the command's can-execute check sees the
            // current ShouldEnableForLineAttribute.
            RaiseCommandCanExecuteChanged();
        }

        void RaiseCommandCanExecuteChanged()
        {
            // Only SetLineAttributeCommand has a can-execute predicate that depends on selection
            // state here. New commands with such predicates must be added to this method.
            this.SetLineAttributeCommand.RaiseCanExecuteChanged();
        }

        #region LinePattern

        /// <summary>
        /// Has a public setter, but assigning a new collection raises no change notification.
        /// </summary>
        public ObservableCollection<LinePatternDisplayInfo> LinePatternDisplayInfoCollection { get; set; }

        public LinePatternDisplayInfo SelectedLinePattern
        {
            get
            {
                // Returns null when line properties are disabled, for example for rhinestone or
                // pierce selections, so the bound control shows no pattern.
                if (this.ShouldEnableForLineProperty == false)
                    return null;

                // Objects that are images, guide lines or not free forms contribute null through
                // GetValueIfAvailiable before GetProperty combines the values.
                var modelValue = this.CanvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.LineProp.Line));

                // Each entry's LinePattern string is converted with SolidLine as the ToEnum
                // fallback and compared to the model value. If the model value is null, no entry
                // matches and the result is null.
                return this.LinePatternDisplayInfoCollection.FirstOrDefault(e => { LineType f = e.LinePattern.ToEnum(LineType.SolidLine); return f == modelValue; });
            }
            set
            {
                // Null values and entries that are not in LinePatternDisplayInfoCollection are
                // ignored, so there is no tracking event and no change.
                if (value != null && this.LinePatternDisplayInfoCollection.Contains(value))
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_LineDashPattern, "", 1);

                    LineType modelValue = value.LinePattern.ToEnum(LineType.SolidLine);
                    // Only the SetLineType call runs inside the HistoryProhibitManager scope. The
                    // scope is disposed when the block exits, even if the call throws.
                    using (new HistoryProhibitManager(Manager.HistoryManager))
                    {
                        Manager.SCObjectImpl.SetLineType(modelValue);
                    }
                }
            }
        }

        #endregion

        #region Line Attribute

        public ObservableCollection<PropertyDisplayObject<CutDrawType>> LineAttributeDisplayInfoCollection
        {
            get
            {
                // Built on first access. UpdateLineAttributeCollection sets the field back to null
                // so the next read rebuilds it.
                return lineAttributeDisplayInfoCollection ?? (lineAttributeDisplayInfoCollection = new CutDrawTypeDisplayObjectCreator<CutDrawType>().CreatePropertyObservableCollection());
            }
        }

        public void UpdateLineAttributeCollection()
        {
            // Clears the cache before raising, so the collection notification returns a freshly
            // built list. SelectedLineAttribute is raised after it so the selected item is
            // resolved against the new list.
            lineAttributeDisplayInfoCollection = null;
            this.RaisePropertyChanged(() => this.LineAttributeDisplayInfoCollection);
            this.RaisePropertyChanged(() => this.SelectedLineAttribute);
        }

        public PropertyDisplayObject<CutDrawType> SelectedLineAttribute
        {
            get
            {
                // Unlike SelectedLinePattern, this getter is not gated by
                // ShouldEnableForLineProperty. It always reads the CutDraw value from qualifying
                // free forms.
                CutDrawType? modelValue = this.CanvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.LineProp.CutDraw));

                return LineAttributeDisplayInfoCollection.GetDisplayObject(modelValue);
            }
            set
            {
                // Compares against the current selection as read from the canvas, so choosing the
                // attribute that is already shown does nothing.
                if (SelectedLineAttribute != value)
                {
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Operation, value.ModelValue.GetLinePropertyKind(), 1);

                    // Pierce is refused when a rhinestone or path-fitting object is selected. The
                    // error dialog is posted to the UI context, the selection is force-updated,
                    // and the setter returns without changing anything.
                    if (value.ModelValue == CutDrawType.Pierce)
                    {
                        // Rhinestone selections produce E95002. The dialog and its tracking event
                        // run later through BeginInvoke, not inside this setter.
                        if (CanvasViewModel.LayerTreeCollection.IsRhinestoneSelected())
                        {
                            Manager.UIContext.BeginInvoke(() =>
                            {
                                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E95002);
                                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E95002.ToString(), 1);
                            });
                            Manager.SelectionImpl.ForceUpdateSelection();
                            return;
                        }
                        else if (CanvasViewModel.LayerTreeCollection.IsPathFittingSelected())
                        {
                            Manager.UIContext.BeginInvoke(() =>
                            {
                                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E90004);
                                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E90004.ToString(), 1);
                            });
                            Manager.SelectionImpl.ForceUpdateSelection();
                            return;
                        }
                    }

                    using (new HistoryProhibitManager(Manager.HistoryManager))
                    {
                        // Reached for every attribute other than Pierce, and for Pierce only when
                        // neither check above matched.
                        Manager.SCObjectImpl.SetLineProp(value.ModelValue);
                    }
                }
            }
        }

        #endregion Line Attribute

        #region Line Thickness

        public double? LineThicknessValue
        {
            get
            {
                // Disabled line properties show an empty field instead of a number.
                if (ShouldEnableForLineProperty == false)
                    return null;

                var modelValue = this.CanvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.StrokeThickness));

                // Stroke thickness is stored in SC units and shown in points, whatever the panel's
                // selected unit is.
                return UnitManager.Instance.ConvertPointFromSC(modelValue);
            }
            set
            {
                if (value.HasValue)
                {
                    // The comparison uses the unrounded input. For example, entering 2.4 while 2
                    // is shown counts as a change, rounds back to 2 and writes 2 again.
                    if (LineThicknessValue != value)
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_LineWidth, "", 1);

                        // Rounds to a whole point, with halves going away from zero: 2.5 becomes 3
                        // and 1.49 becomes 1.
                        var valueRound = Math.Round(value.Value, MidpointRounding.AwayFromZero);
                        double newValue = UnitManager.Instance.ConvertPointToSC(valueRound).Value;

                        // The value is already converted, so it is passed with Unit.SC to avoid a
                        // second conversion.
                        Manager.SCObjectImpl.SetStrokeThickness(newValue, ScanCanvas.Geometry.UnitConverter.Unit.SC);
                        // Raised so the field shows the rounded, stored value instead of the
                        // user's raw input.
                        this.RaisePropertyChanged(() => LineThicknessValue); // thickness値を再取得
                    }
                }
            }
        }

        #endregion

        #region PierceSpacing

        public double? PierceSpacingValue
        {
            get
            {
                if (ShouldEnableForPierceSpacing == false)
                    return null;

                // Converts an SC value to the display unit and rounds it to Decimal places; null
                // passes through unchanged.
                Func<double?, double?> round = v => v.HasValue ? Math.Round(UnitManager.Instance.ConvertUnitFromSC(v).Value, (int)Decimal) : v;
                // The rounded comparison is passed to GetProperty as the equality test, so
                // spacings that differ only beyond the shown precision count as equal. For
                // example, with Decimal 1, the values 2.04 and 2.01 in display units both round to
                // 2.0.
                var modelValue = this.CanvasViewModel.LayerTreeCollection?.GetProperty(SCObject => SCObject.AsFreeForm()?.PierceSpacing, null, (v1, v2) => round(v1) == round(v2));

                // The value is converted to the display unit but not rounded here. Rounding
                // applies only to the equality test above.
                return UnitManager.Instance.ConvertUnitFromSC(modelValue);
            }
            set
            {
                if (value.HasValue)
                {
                    // Unlike LineThicknessValue, no rounding is applied. The input is converted
                    // from the display unit to SC as entered.
                    if (PierceSpacingValue != value)
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PierceSpacing, "", 1);

                        var newValue = UnitManager.Instance.ConvertUnitToSC(value).Value;

                        Manager.SCObjectImpl.SetPierceSpacing(newValue, ScanCanvas.Geometry.UnitConverter.Unit.SC);
                        // Raised so the field re-reads the spacing stored by the canvas.
                        this.RaisePropertyChanged(() => PierceSpacingValue); // pierceのスペース値を再取得
                    }
                }
            }
        }

        /// <summary>
        /// These five values come straight from UnitManager and depend on the current unit.
        /// RaisePropertyChangedByUnit re-raises all of them except PierceSpacingIsVisible.
        /// </summary>
        public double PierceSpacingStep { get { return UnitManager.Instance.RhinestoneSpacingStep; } }
        public double PierceSpacingMaxValue { get { return UnitManager.Instance.PierceSpacingMaxValue; } }
        public double PierceSpacingMinValue { get { return UnitManager.Instance.PierceSpacingMinValue; } }
        public string Unit { get { return UnitManager.Instance.DisplayString; } }
        public double Decimal { get { return UnitManager.Instance.Decimal; } }

        #endregion PierceSpacing

        #region Line Or Pierce Property

        /// <summary>
        /// Needs general property enablement and no ready-made pierce in the selection. A null
        /// LayerTreeCollection does not disable it, because the test uses == true.
        /// </summary>
        public bool ShouldEnableForLineAttribute
        {
            get
            {
                if (ShouldEnableForProperty == false)
                    return false;

                if (this.CanvasViewModel?.LayerTreeCollection?.IsReadyMadePierceSelected() == true)
                    return false;

                return true;
            }
        }


        /// <summary>
        /// Backing cache for LineAttributeDisplayInfoCollection. Null means the next read rebuilds
        /// it.
        /// </summary>
        private  ObservableCollection<PropertyDisplayObject<CutDrawType>> lineAttributeDisplayInfoCollection;

        PropertyBindableCommand<CutDrawType> setLineAttributeCommand;
        public PropertyBindableCommand<CutDrawType> SetLineAttributeCommand
        {
            get
            {
                // Created on first access. Executing maps the CutDrawType to its display object
                // and assigns SelectedLineAttribute, so the Pierce checks and tracking in that
                // setter apply. Can-execute follows ShouldEnableForLineAttribute and is re-queried
                // in RaiseCommandCanExecuteChanged.
                return this.setLineAttributeCommand ?? (setLineAttributeCommand
                    = new PropertyBindableCommand<CutDrawType>(type => { SelectedLineAttribute = LineAttributeDisplayInfoCollection.GetDisplayObject(type); }, type => ShouldEnableForLineAttribute));
            }
        }

        public bool ShouldEnableForPierceSpacing
        {
            get
            {
                if (ShouldEnableForLineAttribute == false)
                    return false;

                // Enabled only while the selection's attribute is Pierce. A null attribute, such
                // as one with no matching display object, gives false.
                return this.SelectedLineAttribute?.ModelValue == CutDrawType.Pierce;
            }
        }

        public bool PierceSpacingIsVisible
        {
            // Visibility depends only on CanvasAccessUtil.ActivatedPerforating, not on the
            // selection; enablement is handled by ShouldEnableForPierceSpacing.
            get { return CanvasAccessUtil.ActivatedPerforating; }
        }

        #endregion Line Or Pierce Property

        #region Fill Property

        public bool ShouldEnableForFillColor
        {
            get
            {
                if (ShouldEnableForProperty == false)
                    return false;

                // Fill colour is disabled whenever IsPierceSelected reports true. A null
                // LayerTreeCollection leaves it enabled.
                if (this.CanvasViewModel?.LayerTreeCollection?.IsPierceSelected() == true)
                    return false;

                return true;
            }
        }

        #endregion Fill Property

        #region Color Property

        PropertyBindableCommand lineColorPickCommand;
        public PropertyBindableCommand LineColorPickCommand
        {
            get
            {
                if (this.lineColorPickCommand == null)
                {
                    this.lineColorPickCommand = new PropertyBindableCommand(() =>
                    {
                        // With no single current colour, GetValueOrDefault gives 0 and that value
                        // is cast to uint as the picker's start colour.
                        var currentColor = this.CurrentLineColor;
                        uint newColor;
                        // The colour is applied and tracked only when the picker returns true;
                        // otherwise nothing changes.
                        if (colorPickerService.ShowColorPicker(out newColor, (uint)currentColor.GetValueOrDefault()))
                        {
                            this.CurrentLineColor = newColor;

                            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_LineColor, "", 1);
                        }
                    });
                }
                return this.lineColorPickCommand;
            }
        }

        PropertyBindableCommand fillColorPickCommand;
        public PropertyBindableCommand FillColorPickCommand
        {
            get
            {
                if (this.fillColorPickCommand == null)
                {
                    this.fillColorPickCommand = new PropertyBindableCommand(() =>
                    {
                        var currentFillColor = this.CurrentFillColor;
                        uint newFillColor;
                        // Same as the line colour command, with 0 written out explicitly as the
                        // start colour when no fill colour is available.
                        if (colorPickerService.ShowColorPicker(out newFillColor, currentFillColor.HasValue ? (uint)currentFillColor.Value : 0u))
                        {
                            this.CurrentFillColor = newFillColor;

                            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ColorFill, "", 1);
                        }
                    });
                }
                return this.fillColorPickCommand;

            }
        }

        public long? CurrentLineColor
        {
            get
            {
                // Reads OriginalStrokeColor, not the displayed stroke, from qualifying free forms.
                return this.CanvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.OriginalStrokeColor));
            }
            set
            {
                // Null is ignored, and an unchanged colour makes no call. Unlike most setters
                // here, SetStrokeColor is not wrapped in a HistoryProhibitManager scope.
                if (!value.HasValue)
                    return;

                if (value != CurrentLineColor)
                {
                    //gaServiceに記録するのはColorPicker内
                    Manager.SCObjectImpl.SetStrokeColor(value.Value);
                }
            }
        }

        public long? CurrentFillColor
        {
            get
            {
                // Reads OriginalFillColor from qualifying free forms; objects filtered out by
                // GetValueIfAvailiable contribute null.
                return this.CanvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(obj => obj.AsFreeForm()?.OriginalFillColor));
            }
            set
            {
                // Null and unchanged values are ignored. Assigning this property directly, outside
                // the picker command, records no tracking event.
                if (!value.HasValue)
                    return;

                if (value != CurrentFillColor)
                {
                    //gaServiceに記録するのはColorPicker内
                    Manager.SCObjectImpl.SetBrushColor(value.Value);
                }
            }
        }
        #endregion Color

        #region Property

        /// <summary>
        /// Wraps a getter so the result can be passed to GetProperty directly. Each object is
        /// checked with the default filter before the getter runs.
        /// </summary>
        public static Func<IScanCanvasObject, T> GetValueIfAvailiable<T>(Func<IScanCanvasObject, T> getter)
        {
            return scObj => GetValueIfAvailiable(scObj, getter);
        }

        public static T GetValueIfAvailiable<T>(IScanCanvasObject scObj, Func<IScanCanvasObject, T> getter)
        {
            // The default filter passes only free forms that are neither images nor guide lines.
            // For a non-free-form object, AsFreeForm() gives null, null == false is false, and the
            // object yields default(T).
            return GetValueIfAvailiable(scObj, getter, obj => obj.AsFreeForm()?.IsImage == false && obj.AsFreeForm()?.IsGuideLine == false);
        }

        public static T GetValueIfAvailiable<T>(IScanCanvasObject scObj, Func<IScanCanvasObject, T> getter, Func<IScanCanvasObject, bool> pred)
        {
            // For the nullable and reference types used in this file, default(T) is null, so
            // filtered objects add a null to the values GetProperty combines.
            return pred(scObj) ? getter(scObj) : default(T);
        }

        //プロパティ 共通

        /// <summary>
        /// 選択のプロパティが利用できるかどうかを返す
        /// </summary>
        public bool ShouldEnableForProperty
        {
            get
            {
                // Nothing selected or path-edit mode disables every selection property.
                if (isNoSelect() || IsPathEditMode())
                    return false;

                // Enabled only when the collection exists and reports no image element. A null
                // LayerTreeCollection gives null == false, which is false.
                return this.CanvasViewModel?.LayerTreeCollection?.IsImageElementSelected() == false;
            }
        }

        public bool PropertyIsVisible
        {
            get { return ShouldEnableForProperty; }
        }

        public bool ShouldEnableForLineProperty
        {
            get
            {
                if (ShouldEnableForProperty == false)
                    return false;

                // The != false tests also disable line properties when LayerTreeCollection is
                // null, which is stricter than ShouldEnableForLineAttribute.
                if (CanvasViewModel?.LayerTreeCollection?.IsRhinestoneSelected() != false)
                    return false;

                if (CanvasViewModel?.LayerTreeCollection?.IsPierceSelected() != false)
                    return false;

                return true;
            }
        }

        public bool LinePropertyIsVisible
        {
            get { return ShouldEnableForLineProperty; }
        }

        #endregion プロパティ 共通

        bool IsTextEditMode()
        {
            // Each of these helpers returns false when CanvasViewModel or LayerTreeCollection is
            // null.
            return this.CanvasViewModel?.IsTextEditMode() ?? false;
        }

        bool IsPathEditMode()
        {
            return this.CanvasViewModel?.IsPathEditMode() ?? false;
        }

        bool isNoSelect()
        {
            // Passes true to IsSelectionEmpty, while TextObjectFunction.ShouldAddHistory passes
            // false. The two checks are not interchangeable.
            return this.CanvasViewModel?.LayerTreeCollection?.IsSelectionEmpty(true) ?? false;
        }

        bool isIncludeNontext()
        {
            return this.CanvasViewModel?.LayerTreeCollection?.IsSelectedIncludeNontext() ?? false;
        }

        #region テキスト 共通

        public bool ShouldEnableForTextProperty
        {
            get
            {
                // Text-edit mode enables text properties even with nothing selected, so defaults
                // for new text can be edited.
                if (IsTextEditMode())
                    return true;

                // Outside text-edit mode, the selection must be non-empty, contain only text, not
                // be in path-edit mode and contain no image.
                if (isNoSelect() || IsPathEditMode() || isIncludeNontext())
                    return false;

                return this.CanvasViewModel?.LayerTreeCollection?.IsImageElementSelected() == false;
            }
        }

        #endregion テキスト 共通

        #region 文字間 達筆

        public bool ShouldEnableForCharaSpacing
        {
            get
            {
                if (ShouldEnableForTextProperty == false)
                    return false;

                // Plain text, where path-fitting properties are disabled, always allows character
                // spacing. Path-fitted text loses it only while its horizontal alignment is
                // Distribute.
                if (ShouldEnableForPathFittingProperty == false)
                    return true;

                if (TextObjectFunc.SelectedHorizontalAlign?.ModelValue == AlignPosition.Distribute)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion 文字間 達筆

        #region テキスト 達筆

        public bool ShouldEnableForPathFittingProperty
        {
            get
            {
                // Text-edit mode turns path-fitting properties off even though
                // ShouldEnableForTextProperty is true there.
                if (IsTextEditMode())
                    return false;

                if (ShouldEnableForTextProperty == false)
                    return false;

                // Disabled when CheckSelectedFreeForm matches a selected text object that is not
                // path-fitted.
                if (this.CanvasViewModel?.LayerTreeCollection?.CheckSelectedFreeForm(f => f.IsTextObject && !f.IsPathFitting) == true)
                    return false;

                return true;
            }
        }

        public bool PathFittingPropertyIsVisible
        {
            get { return ShouldEnableForPathFittingProperty; }
        }

        public bool TextPropertyIsVisible
        {
            get { return ShouldEnableForTextProperty; }
        }

        #endregion テキスト 達筆

        #region パス編集

        public bool ShouldEnableForPathEditProperty
        {
            get
            {
                // Depends only on the canvas mode, not on what is selected.
                return IsPathEditMode();
            }
        }

        public bool PathEditPropertyIsVisible
        {
            get { return ShouldEnableForPathEditProperty; }
        }

        #endregion パス編集

        #region ViewModel
        /// <summary>
        /// Keeps font, typeface and letter spacing in fields that SelectedObjectChanged refreshes,
        /// rather than reading them from the canvas on each get. Setters apply a value both to the
        /// selected objects and to the defaults for new text objects, then publish
        /// TextPropertyChangedMessage.
        /// </summary>
        public class TextObjectFunction : MvxNotifyPropertyChanged
        {
            CanvasViewModel canvasViewModel;
            Manager Manager { get { return canvasViewModel.CanvasManager; } }

            IFontService fontService;
            IGoogleAnalyticsService gaService;

            public TextObjectFunction(CanvasViewModel canvasViewModel)
            {
                this.canvasViewModel = canvasViewModel;
                fontService = CDI.Resolve<IFontService>();
                gaService = CDI.Resolve<IGoogleAnalyticsService>();
                fontCollection = FontManager.GetSystemFontCollection(); //起動直後のみ読み込み
            }

            /// <summary>
            /// 初期設定
            /// </summary>
            public void InitFontSetting()
            {
                // DefaultTextSize is converted from millimetres to SC units for new objects only;
                // selected objects keep their size.
                Manager.TextObjectImpl.SetNewObjectFontSize(DefaultTextSize.MMToSC());

                // The font is set through its setter before the typeface, because
                // getDefaultTypeface reads SelectedTextFont. Both setters skip a value equal to
                // the current one.
                SelectedTextFont = getDefaultFont();
                SelectedTextFontStyle = getDefaultTypeface(SelectedTextFont);
                // Goes through the setter, so nothing is applied when the spacing is already 0.
                LetterSpacing = 0;
            }

            bool ShouldAddHistory()
            {
                // True when the selection is non-empty. The setters below then wrap their canvas
                // update in a HistoryProhibitManager scope; otherwise they call it directly.
                return !canvasViewModel.LayerTreeCollection.IsSelectionEmpty(false);
            }

            /// <summary>
            /// selectionの変更時publisherから呼ばれる
            /// </summary>
            public void SelectedObjectChanged(bool isNoSelect, bool isTextEditMode, bool isIncludeNontext)
            {
                // Nothing selected while editing text resets to the defaults for new text.
                if (isNoSelect && isTextEditMode)
                {
                    InitFontSetting();
                    return;
                }

                // For a text-only selection, values are written to the backing fields, not the
                // setters, so nothing is sent back to the canvas or tracked.
                if (isNoSelect == false && isIncludeNontext == false)
                {
                    selectedFont = getSelectedFontFromTextObject();
                    if (selectedFont == null)
                    {
                        // A font name not found in fontCollection clears all three fields. Letter
                        // spacing is then read again below regardless.
                        resetTextInfo();
                    }
                    else
                    {
                        selectedTypeface = getSelectedTypefaceFromTextObject(selectedFont);
                        this.RaisePropertyChanged(() => SelectedTextFontStyle);
                    }
                    letterSpacing = getSelectedTextLetterSpacing();

                    return;
                }

                // Any other case, such as a selection containing non-text objects or nothing
                // selected outside text editing, clears the text fields. The alignment getters
                // then return null.
                resetTextInfo();
            }

            List<FontDisplayInfo> fontCollection;
            public List<FontDisplayInfo> FontCollection
            {
                get
                {
                    // Builds a new list on each read: a separator only when recent fonts exist,
                    // the recent fonts newest first, then the system fonts.
                    var collection = new List<FontDisplayInfo>();
                    if (FontManager.Instance.RecentFonts.Count != 0)
                        collection.Add(fontService.GetSeparatorFontDisplayInfo(Resources.Strings.Resources.LABEL_FONT_RECENT));
                    collection.AddRange(FontManager.Instance.RecentFonts.AsEnumerable().Reverse());
                    collection.AddRange(fontCollection);
                    return collection;
                }
            }

            /// <summary>
            /// IndexOf returns the first match, so a recent font gets its position in the recent
            /// block. For example, with recent [A, B] and system [A, B, C], the list is [separator,
            /// B, A, A, B, C] and B is at index 1. The result is -1 when no font is selected.
            /// </summary>
            public int SelectedTextFontIndex { get { return FontCollection.IndexOf(SelectedTextFont); } }

            FontDisplayInfo selectedFont = null;
            public FontDisplayInfo SelectedTextFont
            {
                get
                {
                    return selectedFont;
                }
                set
                {
                    // Null and the current font are ignored.
                    if (value == null || selectedFont == value)
                        return;

                    this.selectedFont = value;

                    //Font選択後、Style選択をリセットするためにStyleCollectionの更新を行う
                    this.RaisePropertyChanged(() => TextFontStyleCollection);

                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_TextFont, selectedFont.FontFamilySourceName, 1);

                    // Keeps the previous typeface if the new font offers a matching one; otherwise
                    // the default is used (see getMatchTypeface).
                    var match = getMatchTypeface(selectedFont.FontTypefaceInfoList, selectedTypeface);
                    selectedTypeface = match;
                    this.RaisePropertyChanged(() => SelectedTextFontStyle);

                    if (ShouldAddHistory())
                    {
                        using (new HistoryProhibitManager(Manager.HistoryManager))
                        {
                            updateTextFont();
                        }
                    }
                    else
                    {
                        updateTextFont();
                    }
                }
            }

            PropertyBindableCommand setFontCommand;
            public PropertyBindableCommand SetFontCommand
            {
                get
                {
                    // Created on first access. Executing only records the current font as recent;
                    // it does not change the selection.
                    return this.setFontCommand ?? (setFontCommand = new PropertyBindableCommand(() => { SetFont(); }));
                }
            }

            void SetFont()
            {
                if (selectedFont != null)
                {
                    // Adds the font and re-raises the list and the index, because FontCollection
                    // is rebuilt on each read and the index shifts.
                    FontManager.Instance.RecentFonts.Add(SelectedTextFont);
                    this.RaisePropertyChanged(() => FontCollection);
                    this.RaisePropertyChanged(() => SelectedTextFontIndex);
                }
            }

            /// <summary>
            /// Null when no font is selected.
            /// </summary>
            public List<FontTypefaceInfo> TextFontStyleCollection { get { return selectedFont?.FontTypefaceInfoList; } }

            FontTypefaceInfo selectedTypeface = null;
            public FontTypefaceInfo SelectedTextFontStyle
            {
                get
                {
                    return selectedTypeface;
                }
                set
                {
                    // Null and the current typeface are ignored. Unlike the font setter, no
                    // matching step is needed.
                    if (value == null || selectedTypeface == value)
                        return;

                    this.selectedTypeface = value;

                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_TextStyle, selectedTypeface.DisplayName, 1);

                    if (ShouldAddHistory())
                    {
                        using (new HistoryProhibitManager(Manager.HistoryManager))
                        {
                            updateTextFont();
                        }
                    }
                    else
                    {
                        updateTextFont();
                    }
                }
            }

            private void updateTextFont()
            {
                // Falls back to the font's default typeface when none is chosen. Both paths expect
                // selectedFont to be set.
                var usingFont = selectedTypeface ?? getDefaultTypeface(SelectedTextFont);
                var result = fontService.CovertTypefaceToLibraryValue(usingFont, selectedFont.FontFamilySourceName);

                // The same font info is applied to the selected objects and to the defaults for
                // new objects.
                Manager.TextObjectImpl.SetSelectObjectFontInfo(result);
                Manager.TextObjectImpl.SetNewObjectFontInfo(result);
                this.RaiseAllPropertiesChanged();
                // Other listeners learn of the text change through this message, separately from
                // property notifications.
                Mvx.Resolve<IMvxMessenger>().Publish(new TextPropertyChangedMessage(this));
            }

            //background等では、canvasの選択が不安定となっているため、
            //キャンバスではなくプロパティから文字情報を取得
            double? letterSpacing = null;

            /// <summary>
            /// Used only by InitFontSetting, through MMToSC.
            /// </summary>
            const double DefaultTextSize = 25.4;//25.4mm = 72pt;

            public double? LetterSpacing
            {
                get
                {
                    return letterSpacing;
                }
                set
                {
                    if (!value.HasValue)
                        return;

                    // The comparison uses the unrounded input. The stored value is rounded to a
                    // whole point with halves away from zero, so 2.5 becomes 3 and -0.5 becomes
                    // -1.
                    if (letterSpacing != value)
                    {
                        var valueRound = Math.Round(value.Value, MidpointRounding.AwayFromZero);
                        letterSpacing = valueRound;
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CharactorSpacing, letterSpacing.ToString(), 1);

                        if (ShouldAddHistory())
                        {
                            using (new HistoryProhibitManager(Manager.HistoryManager))
                            {
                                updateLetterSpacing();
                            }
                        }
                        else
                        {
                            updateLetterSpacing();
                        }
                    }
                }
            }

            private void updateLetterSpacing()
            {
                // Letter spacing is held in points and converted to SC before it is applied to the
                // selection and to new objects.
                var newValue = UnitManager.Instance.ConvertPointToSC(letterSpacing).Value;
                Manager.TextObjectImpl.SetSelectObjectLetterSpacing(newValue, ScanCanvas.Geometry.UnitConverter.Unit.SC);
                Manager.TextObjectImpl.SetNewObjectLetterSpacing(newValue, ScanCanvas.Geometry.UnitConverter.Unit.SC);
                this.RaiseAllPropertiesChanged();
                Mvx.Resolve<IMvxMessenger>().Publish(new TextPropertyChangedMessage(this));
            }

            private void resetTextInfo()
            {
                // The alignment getters check letterSpacing against null, so this reset also
                // blanks those three properties.
                selectedFont = null;
                selectedTypeface = null;
                letterSpacing = null;
            }

            private FontDisplayInfo getSelectedFontFromTextObject()
            {
                // Only system fonts are searched. A name that is not there, or a null name, gives
                // null.
                string selectedFontName = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath.FontName));
                return fontCollection.FirstOrDefault(p => p.FontFamilySourceName == selectedFontName);
            }

            private FontTypefaceInfo getSelectedTypefaceFromTextObject(FontDisplayInfo targetFont)
            {
                if (targetFont == null)
                    return null;

                var selectedFontWeight = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath.FontWeight));
                var selectedFontStyle = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath.FontStyle));
                var selectedFontFaceName = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath.FontFaceName));

                // All three of weight, style and face name must be available; otherwise no
                // typeface is chosen.
                if (selectedFontWeight == null || selectedFontStyle == null || selectedFontFaceName == null)
                    return null;
                else
                    return fontService.ConvertTypefaceFromLibraryValue(targetFont.FontTypefaceInfoList,
                        selectedFontWeight, selectedFontStyle,
                        selectedFontFaceName);
            }

            private double? getSelectedTextLetterSpacing()
            {
                // Unlike the other readers, this one goes through GetMinimumDisplayProperty. The
                // result is converted from SC to points.
                var modelValue = canvasViewModel.LayerTreeCollection?.GetMinimumDisplayProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath.LetterSpacing));
                return UnitManager.Instance.ConvertPointFromSC(modelValue);
            }

            private FontTypefaceInfo getMatchTypeface(List<FontTypefaceInfo> currentTypefaceCollection, FontTypefaceInfo prevTypeface)
            {
                // Order of preference: with no previous typeface, the default; then a typeface
                // with the same face name; then one with equal weight and style; finally the
                // default. For example, a previous Bold Italic face missing from the new font
                // still matches an entry with Bold weight and Italic style.
                if (prevTypeface == null)
                    return fontService.GetDefaultFontTypeface(currentTypefaceCollection);

                if (!string.IsNullOrEmpty(prevTypeface.FaceName))
                {
                    var match = currentTypefaceCollection.FirstOrDefault(p => p.FaceName == prevTypeface.FaceName);
                    if (match != null)
                        return match;
                }

                return currentTypefaceCollection.FirstOrDefault(p => p.FontWeight.Equals(prevTypeface.FontWeight) && p.FontStyle.Equals(prevTypeface.FontStyle))
                    ?? fontService.GetDefaultFontTypeface(currentTypefaceCollection);
            }

            private FontDisplayInfo getDefaultFont()
            {
                return fontService.GetDefaultFont(this.FontCollection);
            }

            private FontTypefaceInfo getDefaultTypeface(FontDisplayInfo targetFont)
            {
                // Expects a non-null font, because it reads the font's FontTypefaceInfoList.
                return fontService.GetDefaultFontTypeface(targetFont.FontTypefaceInfoList);
            }

            ObservableCollection<PropertyDisplayObject<GeometryPosition>> verticalAlignDisplayInfoCollection;
            public ObservableCollection<PropertyDisplayObject<GeometryPosition>> VerticalAlignDisplayInfoCollection
            {
                get
                {
                    // Built on first access and never rebuilt.
                    return verticalAlignDisplayInfoCollection
                        ?? (verticalAlignDisplayInfoCollection = new PathFittingVerticalAlignDisplayObjectCreator<GeometryPosition>().CreatePropertyObservableCollection());
                }
            }

            public PropertyDisplayObject<GeometryPosition> SelectedVerticalAlign
            {
                get
                {
                    // Returns null when the text info has been reset, using letterSpacing as the
                    // marker.
                    if (this.letterSpacing == null)
                        return null;

                    var modelValue = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath?.FittingInfo?.YPosition));

                    return VerticalAlignDisplayInfoCollection.GetDisplayObject(modelValue);
                }
                set
                {
                    // Equal values are skipped. Here the HistoryProhibitManager scope is always
                    // used, not only when ShouldAddHistory is true, and the change applies only to
                    // selected objects.
                    if (SelectedVerticalAlign != value)
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FitText_HAlign, value.ModelValue.GetGeometryPositionKind(), 1);

                        using (new HistoryProhibitManager(Manager.HistoryManager))
                        {
                            Manager.TextObjectImpl.SetSelectObjectVerticalAlign(value.ModelValue);
                        }
                        // Raised so the control re-reads the alignment from the canvas after the
                        // change.
                        this.RaisePropertyChanged(() => SelectedVerticalAlign);
                    }
                }
            }

            ObservableCollection<PropertyDisplayObject<AlignPosition>> horizontalAlignDisplayInfoCollection;
            public ObservableCollection<PropertyDisplayObject<AlignPosition>> HorizontalAlignDisplayInfoCollection
            {
                get
                {
                    return horizontalAlignDisplayInfoCollection
                        ?? (horizontalAlignDisplayInfoCollection = new PathFittingHorizontalAlignDisplayObjectCreator<AlignPosition>().CreatePropertyObservableCollection());
                }
            }

            public PropertyDisplayObject<AlignPosition> SelectedHorizontalAlign
            {
                get
                {
                    // Returns null when letterSpacing is null, like SelectedVerticalAlign.
                    if (this.letterSpacing == null)
                        return null;

                    var modelValue = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath?.FittingInfo?.XPosition));

                    return HorizontalAlignDisplayInfoCollection.GetDisplayObject(modelValue);
                }
                set
                {
                    // Same flow as SelectedVerticalAlign. Note that ShouldEnableForCharaSpacing
                    // reads this value to disable character spacing when it is Distribute.
                    if (SelectedHorizontalAlign != value)
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FitText_VAlign, value.ModelValue.GetAlignPositionKind(), 1);

                        using (new HistoryProhibitManager(Manager.HistoryManager))
                        {
                            Manager.TextObjectImpl.SetSelectObjectHorizontalAlign(value.ModelValue);
                        }
                        this.RaisePropertyChanged(() => SelectedHorizontalAlign);
                    }
                }
            }

            ObservableCollection<PropertyDisplayObject<FittingDirection>> fittingDirectionDisplayInfoCollection;
            public ObservableCollection<PropertyDisplayObject<FittingDirection>> FittingDirectionDisplayInfoCollection
            {
                get
                {
                    // Built on first access, like the two alignment collections.
                    return fittingDirectionDisplayInfoCollection
                        ?? (fittingDirectionDisplayInfoCollection = new PathFittingDirectionDisplayObjectCreator<FittingDirection>().CreatePropertyObservableCollection());
                }
            }

            public PropertyDisplayObject<FittingDirection> SelectedFittingDirection
            {
                get
                {
                    // Returns null when letterSpacing is null.
                    if (this.letterSpacing == null)
                        return null;

                    var modelValue = canvasViewModel.LayerTreeCollection?.GetProperty(GetValueIfAvailiable(SCObject => SCObject.AsFreeForm()?.TextPath?.FittingInfo?.Direction));

                    return FittingDirectionDisplayInfoCollection.GetDisplayObject(modelValue);
                }
                set
                {
                    // Applies the direction to the selected objects only, inside a
                    // HistoryProhibitManager scope, then re-reads the value.
                    if (SelectedFittingDirection != value)
                    {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FitText_PathDirection, value.ModelValue.GetPathDirectionKind(), 1);

                        using (new HistoryProhibitManager(Manager.HistoryManager))
                        {
                            Manager.TextObjectImpl.SetSelectObjectFittingDirection(value.ModelValue);
                        }
                        this.RaisePropertyChanged(() => SelectedFittingDirection);
                    }
                }
            }
        }
        #endregion ViewModel
    }
}
