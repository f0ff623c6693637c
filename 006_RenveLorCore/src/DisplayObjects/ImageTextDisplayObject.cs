/*
 * Holds what the view shows for one item: its title, icon, tooltip text, badge and the action to
 * run when it is pressed. Only IsItemEnabled raises change notifications, so other properties
 * should be set before binding.
 */
using MvvmCross.Core.ViewModels;
using System;

namespace RenveLor.Core.DisplayObjects
{
    public class ImageTextDisplayObject : MvxNotifyPropertyChanged
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string ToolTip { get; set; }
        public string BadgeIcon { get; set; }
        public bool BadgeVisible { get; set; }
        public string ToolTipTitle { get; set; }

        public Action PressedAction { get; set; }

        private bool isItemEnabled = true;
        public bool IsItemEnabled
        {
            get { return isItemEnabled; }
            set
            {
                // Starts true and only notifies on a real change, so setting the same value twice
                // raises nothing.
                if (value != isItemEnabled)
                {
                    isItemEnabled = value;
                    RaisePropertyChanged(() => IsItemEnabled);
                }
            }
        }

        public bool IsCustomizeToolTip { get; set; }
        /// <summary>
        /// Derived, always the opposite of IsCustomizeToolTip, and it raises no change of its own.
        /// </summary>
        public bool IsStandardToolTip { get { return !this.IsCustomizeToolTip; } }
    }
}
