// Stands in for MvvmCross's Mac platform (not served here): shows a view controller in the window the
// presenter was given (its content view takes the controller's view), else in a new window.
using System.Threading.Tasks;
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.Presenters;

namespace MvvmCross.Platforms.Mac.Presenters
{
    public class MvxMacViewPresenter : MvxAttributeViewPresenter, IMvxMacViewPresenter
    {
        public MvxMacViewPresenter(INSApplicationDelegate applicationDelegate)
            : this(applicationDelegate, null)
        {
        }

        public MvxMacViewPresenter(INSApplicationDelegate applicationDelegate, NSWindow window)
        {
            ApplicationDelegate = applicationDelegate;
            Window = window;
        }

        protected INSApplicationDelegate ApplicationDelegate { get; private set; }

        protected NSWindow Window { get; private set; }

        public override void Show(MvxViewModelRequest request)
        {
            var view = Mvx.IoCProvider.Resolve<IMvxMacViewCreator>().CreateView(request);
            var attribute = GetPresentationAttribute(view.GetType()) as MvxWindowPresentationAttribute ?? new MvxWindowPresentationAttribute();
            ShowWindowViewController((NSViewController)view, attribute, request);
        }

        protected virtual Task<bool> ShowWindowViewController(NSViewController viewController, MvxWindowPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (Window != null)
            {
                Window.ContentView.AddSubview(viewController.View);
                return Task.FromResult(true);
            }
            // A missing window gets a plain NSWindow that is shown at once, whereas MvvmCross's
            // presenter takes the new window's size, position and style from the presentation
            // attribute.
            var window = new NSWindow();
            window.ContentView = viewController.View;
            window.ContentViewController = viewController;
            window.MakeKeyAndOrderFront(null);
            return Task.FromResult(true);
        }
    }
}
