/*
 * Drives a resize dialog that stretches the current canvas selection live as its percentages
 * change. The caller passes the selection's size at 100% in Sc units. Every edit of
 * StretchPercentX, StretchPercentY or KeepAspectRatio computes an absolute size from that original
 * size and applies it, so percentages never compound. The OK button marks the resize as accepted
 * before dismissing. The closing command then either publishes StretchExecutedMessage or, for any
 * other close, restores the original size and runs the cancel callback.
 */
using RenveLor.Core.MvxMessages;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using System;
using System.Collections.Generic;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using RenveLor.Resources.Strings;
using TORMENEX.Core.Command;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Core.ViewModels
{
    public class ShapeStretchDialogViewModel : BaseDialogViewModel
    {
        private CanvasViewModel canvasViewModel;
        private IBaseDialogService dialogService;
        /// <summary>
        /// Records which percentage the user changed last; when aspect-ratio locking is switched
        /// back on, that value is copied onto the other axis.
        /// </summary>
        private EditValue lastEditValue = EditValue.StretchX;
        /// <summary>
        /// Size at 100% in Sc units; all stretches are computed from these two fields, never from
        /// the current size.
        /// </summary>
        private double originalWidthSC;
        private double originalHeightSC;
        private Action cancelButtonPressedAction;
        /// <summary>
        /// Set only by the OK button; the closing command reads it to choose between publishing the
        /// result and reverting.
        /// </summary>
        private bool isResized = false;
        private double stretchPercentX;
        private double stretchPercentY;
        private List<BaseDialogButton> commonButtonList;
        private bool keepAspectRatio;
        private PropertyBindableCommand closingWindowCommand;

        public ShapeStretchDialogViewModel(CanvasViewModel canvasViewModel
            , IBaseDialogService service
            , double orgW, double orgH, Action cancelButtonPressedAction)
        {
            this.canvasViewModel = canvasViewModel;
            this.dialogService = service;

            this.originalWidthSC = orgW;
            this.originalHeightSC = orgH;

            this.keepAspectRatio = true;
            // The aspect-ratio option is offered only while the selection frame shows its X point.
            this.ShouldEnableForAspectRatio = this.canvasViewModel.CanvasManager.SelectionManager.SelectionFrame.XPointIsVisible;
            this.stretchPercentX = 100.0;
            this.stretchPercentY = 100.0;
            this.lastEditValue = EditValue.StretchX;
            this.cancelButtonPressedAction = cancelButtonPressedAction;
            this.createFooterButtons();
        }

        public double StretchPercentX
        {
            get
            {
                return this.stretchPercentX;
            }
            set
            {
                stretchPercentX = value;
                this.lastEditValue = EditValue.StretchX;
                // With the ratio locked, the other axis is written through its field, not its
                // setter, so lastEditValue stays StretchX and the object is stretched once rather
                // than twice.
                if (this.keepAspectRatio)
                {
                    this.stretchPercentY = value;
                    this.RaisePropertyChanged(() => this.StretchPercentY);
                }
                this.RaisePropertyChanged(() => this.StretchPercentX);

                // Runs on every change, so the canvas previews the new size while the dialog is
                // open.
                this.stretchPercentObject(this.stretchPercentX, this.stretchPercentY);
            }
        }
        public double StretchPercentY
        {
            get
            {
                return this.stretchPercentY;
            }
            set
            {
                stretchPercentY = value;
                this.lastEditValue = EditValue.StretchY;
                if (this.keepAspectRatio)
                {
                    this.stretchPercentX = value;
                    this.RaisePropertyChanged(() => this.StretchPercentX);
                }
                this.RaisePropertyChanged(() => this.StretchPercentY);

                this.stretchPercentObject(this.stretchPercentX, this.stretchPercentY);
            }
        }
        /// <summary>
        /// Converts percentages to a size: for an original of 200 x 100 Sc, x = 150 and y = 50 give
        /// 300 x 50. The group is stretched about its left-top point.
        /// </summary>
        private void stretchPercentObject(double x, double y)
        {
            double perx = x / 100.0, pery = y / 100.0;

            this.canvasViewModel.CanvasManager.SCObjectImpl.StretchBySizeForGroup(this.originalWidthSC * perx
                , this.originalHeightSC * pery
                , ScanCanvas.Figure.PointPosition.LeftTop
                , ScanCanvas.Geometry.UnitConverter.Unit.Sc);
        }
        private void createFooterButtons()
        {
            var gaService = CDI.Resolve<IGoogleAnalyticsService>();

            this.commonButtonList = new List<BaseDialogButton>
            {
                new BaseDialogButton(Strings.BUTTON_TITLE_OK, () => {
                    // The label joins both percentages with a hyphen, e.g. "150-150".
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Resize,GoogleAnalyticsConsts.GAAction_OK,$"{this.stretchPercentX.ToString()}-{this.stretchPercentY.ToString()}",1);
                    isResized = true;
                    this.dialogService.Dismiss();}
                    , BaseDialogButton.BaseDialogButtonStyleKind.Positive
                    , true
                ),
                new BaseDialogButton(Strings.BUTTON_TITLE_CANCEL, () => {
                    // Cancel only dismisses; reverting the size is left to ClosingWindowCommand,
                    // which also handles a close without either button.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Resize,GoogleAnalyticsConsts.GAAction_Cancel,"",1);
                    this.dialogService.Dismiss();
                }
                    , BaseDialogButton.BaseDialogButtonStyleKind.Normal
                    , true)
            };
        }

        public override List<BaseDialogButton> CommonButtonList { get { return this.commonButtonList; } }

        public bool KeepAspectRatio
        {
            get
            {
                // Reads true whenever the aspect-ratio option is not offered, even if the stored
                // flag is false.
                return this.keepAspectRatio || !this.ShouldEnableForAspectRatio;
            }

            set
            {
                this.keepAspectRatio = value;
                // Turning the lock on makes both axes equal to the last edited value: after X =
                // 150 and then Y = 80, enabling it sets X to 80 and stretches to 80% on both axes.
                // Turning it off leaves the canvas as it is.
                if (this.keepAspectRatio)
                {
                    if (this.lastEditValue == EditValue.StretchX)
                    {
                        this.stretchPercentY = this.stretchPercentX;
                        this.RaisePropertyChanged(() => this.StretchPercentY);
                    }
                    else
                    {
                        this.stretchPercentX = this.stretchPercentY;
                        this.RaisePropertyChanged(() => this.StretchPercentX);
                    }
                    this.stretchPercentObject(this.stretchPercentX, this.stretchPercentY);
                }
            }
        }

        /// <summary>
        ///  If Keep Aspect Ratio Check option should be enabled.
        /// </summary>
        public bool ShouldEnableForAspectRatio { get; }

        /// <summary> Gets the command which occurs when dialog window is closing.
        /// </summary>
        public PropertyBindableCommand ClosingWindowCommand
        {
            get
            {
                return this.closingWindowCommand ?? (this.closingWindowCommand = new PropertyBindableCommand(() =>
                {
                    // Any close without OK, including Cancel, stretches back to 100% so the object
                    // regains its original size, then runs the caller's cancel callback if one was
                    // given.
                    if (!this.isResized)
                    {
                        this.stretchPercentObject(100.0, 100.0);
                        this.cancelButtonPressedAction?.Invoke();
                    }
                    else
                    {
                        // After OK the stretch is already applied; the message only notifies
                        // subscribers, with this view model as sender.
                        var publicMessanger = Mvx.Resolve<IMvxMessenger>();
                        publicMessanger.Publish(new StretchExecutedMessage(this));
                    }
                }));
            }
        }

        private enum EditValue
        {
            StretchX,
            StretchY,
        }
    }
}
