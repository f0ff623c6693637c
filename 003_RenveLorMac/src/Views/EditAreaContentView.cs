/*
 * Declares the nib-registered NSView subclass that the edit area's view controller casts its root
 * view to. Its two native constructors, the handle one for wrapping an existing object and the
 * initWithCoder: one for unarchiving, each call an Initialize method that is empty.
 */
using System;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Resources.Strings;
using Foundation;
using MvvmCross.Binding.BindingContext;
using ScanCanvas.Geometry;
using System.Runtime.CompilerServices;
using AppKit;
using TORMENEX.Core.DisplayObject;
using CoreGraphics;
using static ScanCanvas.Geometry.UnitConverter;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace RenveLor.Mac.Views
{
    [Register("EditAreaContentView")]
    public class EditAreaContentView : NSView
    {
        public EditAreaContentView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public EditAreaContentView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }
    }
}
