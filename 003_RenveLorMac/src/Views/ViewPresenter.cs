/*
 * Changes MvvmCross Mac presentation so that MainViewController fills the existing main window
 * from WindowManager instead of opening a new window. Every other controller goes through the
 * default presenter.
 */
using System.Threading.Tasks;
using AppKit;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Windows;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using MvvmCross.Platforms.Mac.Presenters;

namespace RenveLor.Mac.Views
{
	class ViewPresenter : MvxMacViewPresenter
	{
		public ViewPresenter(INSApplicationDelegate applicationDelegate) : base(applicationDelegate)
		{
		}

		protected override Task<bool> ShowWindowViewController(NSViewController viewController, MvxWindowPresentationAttribute attribute, MvvmCross.Core.ViewModels.MvxViewModelRequest request)
		{
			if (viewController is MainViewController)
			{
				var mainWindow = WindowManager.MainWindow;
				// The identifier becomes the controller's short type name, for example
				// "MainViewController", and the result is returned as an already-completed true
				// task.
				mainWindow.Identifier = viewController.GetType().Name;
				mainWindow.ContentView = viewController.View;
				mainWindow.ContentViewController = viewController;
				return Task.FromResult(true);
			}
			return base.ShowWindowViewController(viewController, attribute, request);
		}
	}
}
