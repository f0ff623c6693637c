/*
 * Holds a dialog button's title, enabled flag, style key and press action, raising change
 * notifications for title and enabled so bound views refresh. The style key and action are set
 * once at construction; afterwards the action can only be removed through ClearAction.
 */
using System;
using System.Linq.Expressions;
using RenveLor.Core.Utils;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Core.DisplayObjects
{
    public class BaseDialogButton : MvxNotifyPropertyChanged
    {
        private string baseDialogButtonTitle;
        /// <summary>
        /// Backing value for BaseDialogButtonIsEnabled; only writes through the property raise a
        /// change notification, direct writes to this field do not.
        /// </summary>
        public bool baseDialogButtonIsEnabled;

        public BaseDialogButton(string title, Action action, BaseDialogButtonStyleKind style = BaseDialogButtonStyleKind.Normal, bool isEnabled = true)
        {
            BaseDialogButtonTitle = title;
            // Only Positive maps to the positive style key; Normal and any other value fall
            // through to the normal one.
            BaseDialogButtonStyle = style == BaseDialogButtonStyleKind.Positive ? "PositiveTextButtonStyle" : "NormalTextButtonStyle";
            BaseDialogButtonPressedAction = action;
            BaseDialogButtonIsEnabled = isEnabled;
        }

        public string BaseDialogButtonTitle
        {
            get { return baseDialogButtonTitle; }
            set
            {
                baseDialogButtonTitle = value;
                RaisePropertyChanged(() => BaseDialogButtonTitle);
            }
        }

        public string BaseDialogButtonStyle { get; private set; }

        public Action BaseDialogButtonPressedAction { get; private set; }

        public bool BaseDialogButtonIsEnabled
        {
            get { return baseDialogButtonIsEnabled; }
            set
            {
                baseDialogButtonIsEnabled = value;
                RaisePropertyChanged(() => BaseDialogButtonIsEnabled);
            }
        }

        /// <summary>
        /// Ok and Cancel alias the dialog view model's Buttons values so callers can name them from
        /// this type.
        /// </summary>
        public const ViewModels.BaseDialogViewModel.Buttons Ok = ViewModels.BaseDialogViewModel.Buttons.OK, Cancel = ViewModels.BaseDialogViewModel.Buttons.Cancel;

        public enum BaseDialogButtonStyleKind
        {
            Positive,
            Normal,
        }

        /// <summary>
        /// Nulls the action without a notification, so anything later invoking
        /// BaseDialogButtonPressedAction must handle null.
        /// </summary>
        public void ClearAction()
        {
            BaseDialogButtonPressedAction = null;
        }
    }
}
