/*
 * Registers the "DxfSettingView" native class as a ViewBase subclass. Both native constructors,
 * from a handle or from a coder, run the same empty Initialize hook, so any setup added there runs
 * however the view is created.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;
using static ScanCanvas.Geometry.UnitConverter;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Mac.Views
{
    [Register("DxfSettingView")]
    public partial class DxfSettingView : ViewBase
    {
        public DxfSettingView(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public DxfSettingView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
