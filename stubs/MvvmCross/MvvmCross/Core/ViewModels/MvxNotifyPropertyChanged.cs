// Stands in for MvvmCross (not served here): INotifyPropertyChanged raised on the main thread.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("Expected a property expression like () => Property", "property");
            }
            RaisePropertyChanged(new PropertyChangedEventArgs(member.Member.Name));
        }

        public void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        private void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            InvokeOnMainThread(() => PropertyChanged?.Invoke(this, changedArgs));
        }
    }
}
