/*
 * Backs the canvas toolbar: the zoom value and its stepping, tool switching, free-form point and
 * segment editing, control-point display, and opening or closing a figure's outline. Most values
 * are read live from the canvas manager and the shared CanvasSettingManager rather than cached, so
 * the view model relays change events instead. Zoom changes refresh the zoom properties and the
 * ruler scale. Tool changes refresh stone-size visibility, and any property-panel change raises
 * every property. Commands are created on first access and reused. The nested OpenAndCloseFunction
 * decides outline open or close from the selected start/end points.
 */
using RenveLor.Resources.Strings;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using System;
using System.Linq;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Selection;
using RenveLor.Core.Models;
using Math = System.Math;
using ScanCanvas.Tool;
using RenveLor.Core.Models.Canvas.Tool;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public class ToolBarViewModel : MvxViewModel
    {
        /// <summary>
        /// The zoom buttons step to multiples of this many percent.
        /// </summary>
        private static readonly int zoomRange = 10;
        private IGoogleAnalyticsService gaService;

        /// <summary>
        /// Local flag only; each change is passed on to the canvas through
        /// SetControlPointVisibility.
        /// </summary>
        private bool controlPointIsInvisible;

        private PropertyBindableCommand pointerCommand;
        private PropertyBindableCommand fitToScreenCommand;
        private PropertyBindableCommand fitToSelectionCommand;
        private PropertyBindableCommand fitToAllContentCommand;
        private PropertyBindableCommand<int> zoomPercentCommand;
        private PropertyBindableCommand zoomCommand;
        private PropertyBindableCommand zoomInCommand;
        private PropertyBindableCommand zoomOutCommand;
        private PropertyBindableCommand handCommand;
        private PropertyBindableCommand exportCommand;
        private PropertyBindableCommand matGoCommand;
        private PropertyBindableCommand addPointCommand;
        private PropertyBindableCommand removePointCommand;

        public PropertyViewModelBase PropertyViewModelBase { get; private set; }

        public CanvasViewModel CanvasViewModel { get; private set; }

        public ControlViewModel ControlViewModel { get; private set; }

        /// <summary>
        /// Subscribes to canvas and property-panel events here; the finalizer removes the same
        /// three handlers.
        /// </summary>
        public ToolBarViewModel(CanvasViewModel canvasViewModel, PropertyViewModelBase propertyViewModelBase, ControlViewModel controlViewModel)
        {
            this.CanvasViewModel = canvasViewModel;
            this.CanvasViewModel.ZoomScaleChanged += this.CanvasViewModelZoomScaleChanged;
            this.CanvasViewModel.ToolModeChanged += this.CanvasViewModel_ToolModeChanged;

            this.PropertyViewModelBase = propertyViewModelBase;
            this.PropertyViewModelBase.OnPropertiesChanged += PropertyViewModelBase_OnPropertiesChanged;
            this.ControlViewModel = controlViewModel;
            this.OpenAndCloseFunc = new OpenAndCloseFunction(canvasViewModel);
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }

        /// <summary>
        /// Stone-size visibility depends on the active tool, so it is re-raised whenever the tool
        /// mode changes.
        /// </summary>
        private void CanvasViewModel_ToolModeChanged()
        {
            this.RaisePropertyChanged(() => StoneSizeVisible);
        }

        ~ToolBarViewModel()
        {
            this.CanvasViewModel.ZoomScaleChanged -= this.CanvasViewModelZoomScaleChanged;
            this.CanvasViewModel.ToolModeChanged -= this.CanvasViewModel_ToolModeChanged;
            this.PropertyViewModelBase.OnPropertiesChanged -= PropertyViewModelBase_OnPropertiesChanged;
        }

        /// <summary>
        /// A property-panel change may affect any toolbar binding, so all properties are raised at
        /// once.
        /// </summary>
        void PropertyViewModelBase_OnPropertiesChanged()
        {
            this.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Handles zoom changes reported by the canvas itself and keeps the rulers in step with the
        /// new scale.
        /// </summary>
        void CanvasViewModelZoomScaleChanged()
        {
            this.RaisePropertyChanged(() => this.ZoomValue);
            this.RaisePropertyChanged(() => this.ZoomIncrementStep);
            this.RaisePropertyChanged(() => this.ZoomDecrementStep);
            CanvasSettingManager.Instance.SetRulerScale(this.CanvasViewModel.CanvasManager);
        }

        /// <summary>
        /// Percent scale kept by CanvasSettingManager for this canvas; the getter reads it on every
        /// access.
        /// </summary>
        public double ZoomValue
        {
            get
            {
                return CanvasSettingManager.Instance.GetScalePercent(this.CanvasViewModel.CanvasManager);
            }

            set
            {
                // Setting the current value again does nothing: no analytics event, no canvas
                // update and no notifications.
                if (ZoomValue.CompareTo(value) == 0)
                {
                    return;
                }
                this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom, "",1);
                // Values below ZoomMinValue are raised to it, so zoom-out steps and typed percents
                // cannot go lower.
                if (value < this.CanvasViewModel.ZoomMinValue)
                {
                    value = this.CanvasViewModel.ZoomMinValue;
                }

                // Created before SetScalePercent and updated after it, so it is built from the
                // canvas at the old scale; keep this order when changing the setter.
                CanvasSettingOnZoom Setting = new CanvasSettingOnZoom(this.CanvasViewModel.CanvasManager.CanvasManager);

                CanvasSettingManager.Instance.SetScalePercent(this.CanvasViewModel.CanvasManager, value);

                Setting.Update();

                this.RaisePropertyChanged(() => this.ZoomValue);
                this.RaisePropertyChanged(() => this.ZoomIncrementStep);
                this.RaisePropertyChanged(() => this.ZoomDecrementStep);

                // Both zoom buttons' can-execute checks depend on the new value, so bound buttons
                // are told to query them again.
                this.ZoomInCommand.RaiseCanExecuteChanged();
                this.ZoomOutCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Distance up to the next multiple of zoomRange: 123.4 rounds to 123, leaving a remainder
        /// of 3 and a step of 7, so zooming in lands on 130. From exactly 120 the step is a full
        /// 10. Math.Round rounds halves to even, so 122.5 counts as 122.
        /// </summary>
        public int ZoomIncrementStep
        {
            get
            {
                var zoomMod = (int)Math.Round(this.ZoomValue) % zoomRange;
                return zoomRange - zoomMod;
            }
        }

        /// <summary>
        /// Distance down to the previous multiple: 123 gives 3 and lands on 120. An exact multiple
        /// such as 120 falls back to a full step of 10 and moves to 110 instead of staying put.
        /// </summary>
        public int ZoomDecrementStep
        {
            get
            {
                var zoomMod = (int)Math.Round(this.ZoomValue) % zoomRange;
                if (zoomMod == 0)
                {
                    return zoomRange;
                }

                return zoomMod;
            }
        }

        /// <summary>
        /// All three rhinestone flags must hold; the free-form variant below needs only two.
        /// </summary>
        internal bool StoneSizeForRhinestoneGroupVisible
        {
            get
            {
                return this.ControlViewModel.RhinestoneViewModelInstance.StoneSizeForRhinestoneGroupVisible
                    && this.ControlViewModel.RhinestoneViewModelInstance.StoneSizeForRhinestoneGroupEnable
                    && this.ControlViewModel.RhinestoneViewModelInstance.IsOptionVisible;
            }
        }

        internal bool StoneSizeForRhinestoneFreeFormVisible
        {
            get
            {
                return this.ControlViewModel.RhinestoneViewModelInstance.StoneSizeForRhinestoneFreeFormVisible
                    && this.ControlViewModel.RhinestoneViewModelInstance.StoneSizeForRhinestoneFreeFormEnable;
            }
        }

        /// <summary>
        /// Shown when either the group or the free-form stone-size option applies.
        /// </summary>
        public bool StoneSizeVisible
        {
            get
            {
                return this.StoneSizeForRhinestoneGroupVisible || this.StoneSizeForRhinestoneFreeFormVisible;
            }
        }

        /// <summary>
        /// Requires the pierce-spacing option to be both enabled and visible on the property panel.
        /// </summary>
        public bool PierceSpacingVisible
        {
            get
            {
                return this.PropertyViewModelBase.ShouldEnableForPierceSpacing &&
                       this.PropertyViewModelBase.PierceSpacingIsVisible;
            }
        }

        public bool ControlPointIsInvisible
        {
            get
            {
                return this.controlPointIsInvisible;
            }
            set
            {
                if (this.controlPointIsInvisible != value)
                {
                    this.controlPointIsInvisible = value;
                    // The canvas takes a visibility flag, so the stored "invisible" value is
                    // negated.
                    this.CanvasViewModel.CanvasManager.SCObjectImpl.SetControlPointVisibility(!this.controlPointIsInvisible);
                    this.RaisePropertyChanged(() => this.ControlPointIsInvisible);
                }
            }
        }

        public PropertyBindableCommand PointerCommand
        {
            get
            {
                // Text editing is ended first, then the select tool is activated.
                return pointerCommand ?? (pointerCommand = new PropertyBindableCommand(() =>
                {
                    CanvasViewModel.CanvasManager.TextObjectCanvasManager.EndTextEdit();

                    this.CanvasViewModel.CanvasManager.ToolManager.ChangeTool<ToolSelect>();
                }));
            }
        }

        public PropertyBindableCommand FitToScreenCommand
        {
            get
            {
                // Each fit command changes the view first and then returns to the select tool.
                return fitToScreenCommand ?? (fitToScreenCommand = new PropertyBindableCommand(() =>
                {
                    CanvasSettingManager.Instance.FitCanvasToScreen(this.CanvasViewModel.CanvasManager);
                    this.CanvasViewModel.CanvasManager.ToolManager.ChangeTool<ToolSelect>();
                }));
            }
        }

        public PropertyBindableCommand FitToSelectionCommand
        {
            get
            {
                return fitToSelectionCommand ?? (fitToSelectionCommand = new PropertyBindableCommand(() =>
                {
                    CanvasSettingManager.Instance.ZoomToSelectedShapes(this.CanvasViewModel.CanvasManager);
                    this.CanvasViewModel.CanvasManager.ToolManager.ChangeTool<ToolSelect>();
                }));
            }
        }

        public PropertyBindableCommand FitToAllContentCommand
        {
            get
            {
                return fitToAllContentCommand ?? (fitToAllContentCommand = new PropertyBindableCommand(() =>
                {
                    CanvasSettingManager.Instance.ZoomToAllShapes(this.CanvasViewModel.CanvasManager);
                    this.CanvasViewModel.CanvasManager.ToolManager.ChangeTool<ToolSelect>();
                }));
            }
        }

        public PropertyBindableCommand<int> ZoomPercentCommand
        {
            get
            {
                // Goes through ZoomValue, so a chosen percent gets the same minimum clamp,
                // analytics event and notifications.
                return zoomPercentCommand ?? (zoomPercentCommand = new PropertyBindableCommand<int>((percent) =>
                {
                    this.ZoomValue = percent;
                }));
            }
        }

        public PropertyBindableCommand ZoomCommand
        {
            get
            {
                return zoomCommand ?? (zoomCommand = new PropertyBindableCommand(() =>
                {
                    // Activates the zoom tool instead of changing the scale directly, ending text
                    // editing first.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom_Tool, "",1);
                    this.CanvasViewModel.CanvasManager.TextObjectCanvasManager.EndTextEdit();
                    this.CanvasViewModel.CanvasManager.ToolManager.ChangeTool<ToolZoomEx>();
                }));
            }
        }

        public PropertyBindableCommand ZoomInCommand
        {
            get
            {
                // Enabled while the zoom, rounded to a whole percent, is below ZoomMaxValue; the
                // step itself comes from ZoomIncrementStep.
                return zoomInCommand ?? (zoomInCommand = new PropertyBindableCommand(
                    () =>
                    {
                        this.ZoomValue += this.ZoomIncrementStep;
                    },
                    () =>
                    Math.Round(this.ZoomValue, 0) < this.CanvasViewModel.ZoomMaxValue));
            }
        }

        public PropertyBindableCommand ZoomOutCommand
        {
            get
            {
                return zoomOutCommand ?? (zoomOutCommand = new PropertyBindableCommand(
                    () =>
                    {
                        this.ZoomValue -= this.ZoomDecrementStep;
                    },
                    () =>
                    {
                        // Rounding first means a zoom a fraction above the minimum, such as 10.3
                        // against a minimum of 10, already counts as at the minimum and disables
                        // the button.
                        var roundedZoomValue = Math.Round(this.ZoomValue, 0);

                        return this.CanvasViewModel.ZoomMinValue < roundedZoomValue;
                    }));
            }
        }

        public PropertyBindableCommand HandCommand
        {
            get
            {
                return handCommand ?? (handCommand = new PropertyBindableCommand(() =>
                {
                    this.CanvasViewModel.CanvasManager.TextObjectCanvasManager.EndTextEdit();
                    this.CanvasViewModel.CanvasManager.ToolManager.ChangeTool<ToolMove>();
                }));
            }
        }

        public PropertyBindableCommand ConvertToShapeCommand
        {
            // Taken from the layer tree; the null-conditional access yields null when the canvas
            // view model or its layer tree view model is missing.
            get { return this.CanvasViewModel?.LayerTreeViewModel?.ConvertToShapeCommand; }
        }

        public bool ConvertToShapeIsVisible
        {
            // Always false, so bindings keep the convert-to-shape button hidden.
            get { return false; }
        }

        public PropertyBindableCommand ExportCommand
        {
            get
            {
                return exportCommand ?? (exportCommand = new PropertyBindableCommand(() =>
                {
                    CanvasViewModel.CanvasManager.TextObjectCanvasManager.EndTextEdit();
                    FcmManager.Instance.SelectAndSaveFile(this.CanvasViewModel.CanvasManager);
                }));
            }
        }

        public PropertyBindableCommand MatGoCommand
        {
            get
            {
                return matGoCommand ?? (matGoCommand = new PropertyBindableCommand(() =>
                {
                    this.CanvasViewModel.CanvasManager.SelectionImpl.ClearSelection();
                    this.CanvasViewModel.ShowMatView();
                }));
            }
        }

        /// <summary>
        /// Point buttons need at least one selected point; line buttons need a selected point and a
        /// selected segment.
        /// </summary>
        public bool CanExecutePointControl
        {
            get
            {
                return this.IsSelectedPoint();
            }
        }

        public bool CanExecuteLineControl
        {
            get
            {
                return this.IsSelectedPoint()
                    && this.IsSelectedLine();
            }
        }

        /// <summary>
        /// Returns false rather than throwing when the canvas view model, its manager or the
        /// element manager is missing; IsSelectedLine follows the same rule.
        /// </summary>
        private bool IsSelectedPoint()
        {
            if (this.CanvasViewModel?.CanvasManager?.ElementManager == null)
            {
                return false;
            }

            return this.CanvasViewModel.CanvasManager.ElementManager.GetSelectedPoints().Count() > 0;
        }

        private bool IsSelectedLine()
        {
            if (this.CanvasViewModel?.CanvasManager?.ElementManager == null)
            {
                return false;
            }

            return this.CanvasViewModel.CanvasManager.ElementManager.GetSelectedSegments().Count() > 0;
        }

        public PropertyBindableCommand AddPointCommand
        {
            get
            {
                return this.addPointCommand = this.addPointCommand ?? new PropertyBindableCommand(() =>
                {
                    // The using block disposes the HistoryProhibitManager even if the insertion
                    // throws, so whatever it sets on the history manager is released.
                    using (new HistoryProhibitManager(this.CanvasViewModel.CanvasManager.HistoryManager))
                    {
                        this.CanvasViewModel.CanvasManager.ElementManager.InsertFreeFormPoint();
                    }
                });
            }
        }

        public PropertyBindableCommand RemovePointCommand
        {
            get
            {
                return this.removePointCommand = this.removePointCommand ?? new PropertyBindableCommand(() =>
                {
                    using (new HistoryProhibitManager(this.CanvasViewModel.CanvasManager.HistoryManager))
                    {
                        this.CanvasViewModel.CanvasManager.SCObjectImpl.DeleteFreeFormPoint();
                    }
                });
            }
        }

        public bool IsSymmetricalMode
        {
            get
            {
                // Reads false when the canvas view model, its manager or SCObjectImpl is missing.
                if (this.CanvasViewModel?.CanvasManager?.SCObjectImpl == null)
                {
                    return false;
                }

                return this.CanvasViewModel.CanvasManager.SCObjectImpl.IsControlPointLink;
            }

            set
            {
                // Raises the change notification only when the link flag actually changes.
                if (this.CanvasViewModel.CanvasManager.SCObjectImpl.IsControlPointLink != value)
                {
                    this.CanvasViewModel.CanvasManager.SCObjectImpl.IsControlPointLink = value;
                    this.RaisePropertyChanged(() => IsSymmetricalMode);
                }
            }
        }

        /// <summary>
        /// Looks only at the first selected segment: a Line is Straight and a Bezier is Curve. No
        /// selection, or any other segment type, is None.
        /// </summary>
        public SegmentLineType SelectionSegmentLineType
        {
            get
            {
                if (!this.IsSelectedLine())
                {
                    return SegmentLineType.None;
                }

                var currentSegment = this.CanvasViewModel.CanvasManager.ElementManager.GetSelectedSegments().FirstOrDefault();

                if (currentSegment is Line)
                {
                    return SegmentLineType.Straight;
                }

                if (currentSegment is Bezier)
                {
                    return SegmentLineType.Curve;
                }

                return SegmentLineType.None;
            }

            set
            {
                // Choosing None, or the type already shown, changes nothing on the canvas. None
                // with a different current type still raises the change notification.
                if (this.SelectionSegmentLineType != value)
                {
                    switch (value)
                    {
                        case SegmentLineType.Straight:
                            using (new HistoryProhibitManager(this.CanvasViewModel.CanvasManager.HistoryManager))
                            {
                                this.CanvasViewModel.CanvasManager.SCObjectImpl.SetSegmentType(FreeFormSegmentType.Line);
                            }
                            break;
                        case SegmentLineType.Curve:
                            using (new HistoryProhibitManager(this.CanvasViewModel.CanvasManager.HistoryManager))
                            {
                                this.CanvasViewModel.CanvasManager.SCObjectImpl.SetSegmentType(FreeFormSegmentType.Bezier);
                            }
                            break;
                    }
                    this.RaisePropertyChanged(() => SelectionSegmentLineType);
                }
            }
        }

        /// <summary>
        /// None covers both "no segment selected" and a segment that is neither Line nor Bezier.
        /// </summary>
        public enum SegmentLineType
        {
            Straight,
            Curve,
            None,
        }

        public OpenAndCloseFunction OpenAndCloseFunc { get; private set; }

        /// <summary>
        /// Setting this does not apply the given value; whenever it differs from the current one,
        /// the action chosen from the selection runs. For example, a closed figure reads Open, and
        /// binding Close to it runs OpenOutline.
        /// </summary>
        public functionShouldExecute OutlineStatus
        {
            get
            {
                return this.OpenAndCloseFunc.GetFunctionShouldExecute();
            }
            set
            {
                if (this.OpenAndCloseFunc.GetFunctionShouldExecute() != value)
                {
                    // Function is an Action property, so the trailing parentheses invoke the
                    // delegate it returns.
                    this.OpenAndCloseFunc.Function();
                }
            }
        }

        public bool CanChageOutlineStatus
        {
            get
            {
                return this.OpenAndCloseFunc.CanExecute;
            }
        }

        /// <summary>
        /// Names the outline action available for the selection, not the figure's state: Open means
        /// the selected figure is closed and can be opened. ExecuteOpen and ExecuteClose share the
        /// values of Open and Close.
        /// </summary>
        public enum functionShouldExecute
        {
            Open,
            Close,
            None,

            ExecuteOpen = Open, ExecuteClose = Close,
        }
        /// <summary>
        /// Decides from the selected start/end points whether the outline can be opened or closed
        /// and builds the matching action. It holds only the canvas view model and recomputes its
        /// answer on every call.
        /// </summary>
        public class OpenAndCloseFunction
        {
            private CanvasViewModel canvasViewModel;

            /// <summary>
            /// A new delegate is built on each get, and under None it does nothing. The open and
            /// close edits run inside a HistoryProhibitManager like the other free-form edits.
            /// </summary>
            public Action Function
            {
                get
                {
                    switch (this.GetFunctionShouldExecute())
                    {
                        case functionShouldExecute.Open:
                            return () =>
                            {
                                using (new HistoryProhibitManager(this.canvasViewModel.CanvasManager.HistoryManager))
                                {
                                    this.canvasViewModel.CanvasManager.ElementManager.OpenOutline();
                                }
                            };

                        case functionShouldExecute.Close:
                            return () =>
                            {
                                using (new HistoryProhibitManager(this.canvasViewModel.CanvasManager.HistoryManager))
                                {
                                    this.canvasViewModel.CanvasManager.ElementManager.CloseOutline();
                                }
                            };

                        default:
                            return () => { };
                    }
                }
            }

            /// <summary>
            /// True for Open and Close; None, including the case of a missing element manager,
            /// disables it.
            /// </summary>
            public bool CanExecute
            {
                get
                {
                    switch (this.GetFunctionShouldExecute())
                    {
                        case functionShouldExecute.Open:
                        case functionShouldExecute.Close:
                            return true;

                        case functionShouldExecute.None:
                        default:
                            return false;
                    }
                }
            }

            public OpenAndCloseFunction(CanvasViewModel canvasViewModel)
            {
                this.canvasViewModel = canvasViewModel;
            }

            public functionShouldExecute GetFunctionShouldExecute()
            {
                if (this.canvasViewModel?.CanvasManager?.ElementManager == null)
                {
                    return functionShouldExecute.None;
                }

                // Exactly one selected start or end point is required; zero or several give None.
                // If that point's figure is closed the result is Open, otherwise Close.
                var endPoints = this.canvasViewModel.CanvasManager.ElementManager.GetSelectedStartEndPoints().ToList();
                if (endPoints.Count == 1)
                {
                    // Check endPoints.Figure is closed.
                    if (endPoints.FirstOrDefault().Figure.Closed == true)
                    {
                        return functionShouldExecute.Open;
                    }
                    else
                    {
                        return functionShouldExecute.Close;
                    }
                }
                else
                {
                    return functionShouldExecute.None;
                }
            }
        }
    }
}
