// Stands in for MvvmCross (not served here): base of presenters that read a presentation attribute from the view type.
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Presenters
{
    public abstract class MvxAttributeViewPresenter : IMvxViewPresenter
    {
        public abstract void Show(MvxViewModelRequest request);

        protected virtual MvxBasePresentationAttribute GetPresentationAttribute(Type viewType)
        {
            return (MvxBasePresentationAttribute)Attribute.GetCustomAttribute(viewType, typeof(MvxBasePresentationAttribute), true);
        }
    }
}
