// Stands in for MvvmCross's Mac platform (not served here): creates the view controller found for a view model.
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;

namespace MvvmCross.Platforms.Mac.Views
{
    public class MvxMacViewsContainer : MvxViewsContainer, IMvxMacViewCreator
    {
        public MvxMacViewsContainer(IEnumerable<Assembly> viewAssemblies)
            : base(viewAssemblies)
        {
        }

        public IMvxMacView CreateView(MvxViewModelRequest request)
        {
            var view = (IMvxMacView)Activator.CreateInstance(GetViewType(request.ViewModelType));
            view.Request = request;
            return view;
        }
    }
}
