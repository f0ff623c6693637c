// Stands in for MvvmCross's Mac platform (not served here): view controller with a view model and bindings.
// A controller made for a request and given no view model constructs one when its view loads.
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace MvvmCross.Platforms.Mac.Views
{
    public class MvxViewController : NSViewController, IMvxMacView, IMvxBindingContextOwner
    {
        public MvxViewController()
        {
        }

        public MvxViewController(IntPtr handle) : base(handle)
        {
        }

        public MvxViewController(NSCoder coder) : base(coder)
        {
        }

        public MvxViewController(string nibName) : base(nibName, null)
        {
        }

        public MvxViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
        {
        }

        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public IMvxViewModel ViewModel
        {
            get { return BindingContext.DataContext as IMvxViewModel; }
            set { BindingContext.DataContext = value; }
        }

        public MvxViewModelRequest Request { get; set; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            if (ViewModel == null && Request != null)
            {
                ViewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(Request.ViewModelType);
            }
        }
    }
}
