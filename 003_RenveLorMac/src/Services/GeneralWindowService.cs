/*
 * Implements the platform window service, keeping a dictionary of windows keyed by Guid.
 */
using System;
using System.Collections.Generic;
using RenveLor.Core.Services;
using Foundation;
using AppKit;
using MvvmCross.Platform;
using RenveLor.Core;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Mac.Services
{
    public class GeneralWindowService : IGeneralWindowService
    {
        /// <summary>
        /// Created empty in the constructor, so it is not null for any constructed instance.
        /// </summary>
        private Dictionary<Guid, NSWindow> WindowDictionary;

        public GeneralWindowService()
        {
            WindowDictionary = new Dictionary<Guid, NSWindow>();
        }

        public void Dismiss()
        {
        }

        public void Show(MvxViewModel viewmodel, float w, float h, string title = "")
        {
        }

        public void Show(MvxViewModel viewmodel, WindowTypes type, float w, float h, string title = "")
        {
        }

    }
}
