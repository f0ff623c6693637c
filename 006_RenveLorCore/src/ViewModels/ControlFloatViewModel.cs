/*
 * Wraps one tool panel view model shown in a floating window and remembers which control mode it
 * stands for, so that docking or closing the window can be announced over the MvvmCross messenger.
 * The constructor checks the runtime type of the given view model, stores it in the one matching
 * typed property and sets the mode. Both commands publish a DockFloatMessage with IsFloated false
 * for that mode. DockCommand first asks the window service to close the float window for the
 * current view model, while ClosingWindowCommand only publishes.
 */
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public class ControlFloatViewModel : MvxViewModel
    {
        /// <summary>
        /// 制御されているViewのViewModelです。
        /// </summary>
        public PropertyViewModel PropertyViewModelInstance { get; private set; }

        /// <summary>
        /// 制御されているViewのViewModelです。
        /// </summary>
        public EditViewModel EditViewModelInstance { get; private set; }

        /// <summary>
        /// 制御されているViewのViewModelです。
        /// </summary>
        public LayerViewModel LayerViewModelInstance { get; private set; }

        /// <summary>
        /// 制御されているViewのViewModelです。
        /// </summary>
        public EditAreaViewModel EditAreaViewModelInstance { get; private set; }

        /// <summary>
        /// 制御されているViewのViewModelです。
        /// </summary>
        public RhinestoneViewModel RhinestoneViewModelInstance { get; private set; }

        /// <summary>
        /// Set only in the constructor; DockCommand uses it to close the float window.
        /// </summary>
        private IDockFloatWindowService windowService;
        /// <summary>
        /// Fixed at construction and sent in every DockFloatMessage this class publishes.
        /// </summary>
        private ControlModeTypes currentControlMode;
        private MvxViewModel currentControlModeViewModel;
        private PropertyBindableCommand closingWindowCommand;
        private PropertyBindableCommand dockCommand;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="viewModel">制御するViewのViewModel</param>
        public ControlFloatViewModel(MvxViewModel viewModel, IDockFloatWindowService service)
        {
            windowService = service;
            // Assigned through the property rather than the field so bindings get a change
            // notification.
            CurrentControlModeViewModel = viewModel;

            // Type checks run in order, so exactly one typed property is set and the other four
            // stay null.
            if (viewModel is PropertyViewModel)
            {
                currentControlMode = ControlModeTypes.Property;
                PropertyViewModelInstance = viewModel as PropertyViewModel;
            }
            else if (viewModel is EditViewModel)
            {
                currentControlMode = ControlModeTypes.Edit;
                EditViewModelInstance = viewModel as EditViewModel;
            }
            else if (viewModel is EditAreaViewModel)
            {
                currentControlMode = ControlModeTypes.EditArea;
                EditAreaViewModelInstance = viewModel as EditAreaViewModel;
            }
            else if (viewModel is RhinestoneViewModel)
            {
                currentControlMode = ControlModeTypes.Rhinestone;
                RhinestoneViewModelInstance = viewModel as RhinestoneViewModel;
            }
            else
            {
                // Any view model that is not one of the four types above falls to Layer mode; if
                // it is not a LayerViewModel either, the as cast yields null and
                // LayerViewModelInstance stays null.
                currentControlMode = ControlModeTypes.Layer;
                LayerViewModelInstance = viewModel as LayerViewModel;
            }
        }

        public PropertyBindableCommand ClosingWindowCommand
        {
            get
            {
                // Created on first access and cached, so every get returns the same command
                // instance.
                return closingWindowCommand ?? (
                    closingWindowCommand = new PropertyBindableCommand(
                        () =>
                        {
                            // Unlike DockCommand, this does not call the window service; it only
                            // reports the mode as no longer floated, so a receiver such as
                            // ControlViewModel can enable the docked tab again.
                            Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new DockFloatMessage(this, currentControlMode, false));
                        }
                    )
                );
            }
        }

        public PropertyBindableCommand DockCommand
        {
            get
            {
                return dockCommand ?? (
                    dockCommand = new PropertyBindableCommand(
                        () =>
                        {
                            // The window is closed before the message goes out, so receivers react
                            // after the float window is gone.
                            windowService.CloseFloatWindow(CurrentControlModeViewModel);
                            Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new DockFloatMessage(this, currentControlMode, false));
                        }
                    )
                );
            }
        }

        public MvxViewModel CurrentControlModeViewModel
        {
            get { return currentControlModeViewModel; }
            set
            {
                // No equality check, so every assignment raises PropertyChanged, even one with the
                // same instance.
                currentControlModeViewModel = value;
                RaisePropertyChanged(() => CurrentControlModeViewModel);
            }
        }
    }
}
