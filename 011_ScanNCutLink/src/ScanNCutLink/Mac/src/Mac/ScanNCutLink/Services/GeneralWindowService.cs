/*
 * Implements IGeneralWindowService for macOS with a Guid-to-NSWindow dictionary created empty in
 * the constructor; Dismiss and both Show overloads have empty bodies, so calls return at once
 * without opening or closing any window.
 */
using System;
using System.Collections.Generic;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using System.Collections.Concurrent;
using AppKit;
using CoreGraphics;
using RenveLor.Mac.Views;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Windows;

namespace RenveLor.Mac.Services
{
    public class GeneralWindowService : IGeneralWindowService
    {
        #region Public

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

        /// <summary>
        /// Takes the same size and title arguments as the other overload plus a WindowTypes value,
        /// and likewise returns without acting.
        /// </summary>
        public void Show(MvxViewModel viewmodel, WindowTypes type, float w, float h, string title = "")
        {
        }
        #endregion

        #region Private

        private Dictionary<System.Guid, NSWindow> WindowDictionary;

        #endregion

    }
}
