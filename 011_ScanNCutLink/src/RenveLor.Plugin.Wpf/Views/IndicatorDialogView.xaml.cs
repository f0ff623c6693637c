/*
 * Blocks input to its owner window while it is open. On load it turns off the owner's hit testing
 * and swallows the owner's key presses, and on close it undoes both. Both handlers are wired in
 * the constructor, so Owner must be set before the window loads. When Owner is null at load or
 * close, the owner is left untouched.
 */
using RenveLor.Core.ViewModels;
using System;
using System.Windows;
using Input = System.Windows.Input;
using System.Windows.Threading;
using RenveLor.Core.Models;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// IndicatorDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class IndicatorDialogView : Window
    {
        public IndicatorDialogView()
        {
            InitializeComponent();
            Loaded += IndicatorDialogView_Loaded;
            Closed += IndicatorDialogView_Closed;
        }

        private void IndicatorDialogView_Loaded(object sender, EventArgs e)
        {
            if (Owner == null)
            {
                return;
            }

            Owner.IsHitTestVisible = false;
            Owner.PreviewKeyDown += Window_PreviewKeyEvent;
            Owner.PreviewKeyUp += Window_PreviewKeyEvent;
        }

        /// <summary>
        /// One handler serves both key-down and key-up previews. Marking the event handled stops it
        /// reaching the owner's controls, and using a named method lets the close handler remove
        /// the same delegate.
        /// </summary>
        private void Window_PreviewKeyEvent(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        private void IndicatorDialogView_Closed(object sender, EventArgs e)
        {
            if (Owner == null)
            {
                return;
            }
            
            // The restore runs through the dispatcher at Background priority and waits for it to
            // finish, rather than running inline.
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                Owner.IsHitTestVisible = true;
                Owner.PreviewKeyDown -= Window_PreviewKeyEvent;
                Owner.PreviewKeyUp -= Window_PreviewKeyEvent;
            }));
        }
    }
}
