/*
 * One object implements four service interfaces with members that do nothing. The float-window
 * calls, Restart and every analytics tracking call return at once. ShowColorPicker throws
 * NotSupportedException instead of opening a picker.
 */
using System;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Plugin.Wpf.Services
{
    class EmptyService : IColorPickerService, IApplicationService, IDockFloatWindowService, IGoogleAnalyticsService
    {
        public void CloseFloatWindow(MvxViewModel vm)
        {
        }

        public void Restart()
        {
        }

        /// <summary>
        /// The method throws before valueARGB is assigned, so callers never receive a colour and
        /// must expect NotSupportedException.
        /// </summary>
        public bool ShowColorPicker(out uint valueARGB, uint initialARGB)
        {
            throw new NotSupportedException();
        }

        public void ShowFloatWindow(MvxViewModel vm, double height, double width)
        {
        }

        public void TrackEvent(string category, string action, string label, int value = 1)
        {
        }

        public void TrackException(string description, bool isFatal = false)
        {
        }

        public void TrackView(string view)
        {
        }
    }
}
