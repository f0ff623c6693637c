// Stands in for MvvmCross's WPF platform (not served here): puts the view of a view model into a ContentControl.
using System;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Views;

namespace MvvmCross.Wpf.Views
{
    public class MvxSimpleWpfViewPresenter : IMvxWpfViewPresenter
    {
        private readonly ContentControl contentControl;

        public MvxSimpleWpfViewPresenter(ContentControl contentControl)
        {
            this.contentControl = contentControl;
        }

        public void Show(MvxViewModelRequest request)
        {
            var viewType = Mvx.IoCProvider.Resolve<MvxViewsContainer>().GetViewType(request.ViewModelType);
            // The view model set below is only IoC-constructed, so it gets no request parameters
            // and none of the lifecycle calls that MvvmCross's view model loader makes.
            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            ((IMvxView)view).ViewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            Present(view);
        }

        public void Present(FrameworkElement frameworkElement)
        {
            contentControl.Content = frameworkElement;
        }
    }
}
