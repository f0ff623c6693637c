/*
 * Base WPF view that routes each data-context change to the subclass's InitializeManager. Once the
 * view has loaded, it runs the view model's ViewLoadedCommand. Dispose and the finalizer both
 * detach the data-context handler.
 */
using MvvmCross.Wpf.Views;
using System;
using System.Windows;
using RenveLor.Core.ViewModels;

namespace RenveLor.Wpf.Views
{
    public abstract class DrawableView : MvxWpfView, IDisposable
    {

        protected DrawableViewModel drawableViewModel;
        protected abstract void InitializeManager(object sender, DependencyPropertyChangedEventArgs e);

        public DrawableView()
        {
            DataContextChanged += Initialize;
            // The null check skips ViewLoadedCommand when drawableViewModel has not been set by
            // the time Loaded fires.
            Loaded += (sender, e) => drawableViewModel?.ViewLoadedCommand.Execute();
        }

        public virtual void Dispose()
        {
            DataContextChanged -= Initialize;
        }

        ~DrawableView()
        {
            DataContextChanged -= Initialize;
        }

        private void Initialize(object sender, DependencyPropertyChangedEventArgs e)
        {
            InitializeManager(sender, e);
        }
    }
}
