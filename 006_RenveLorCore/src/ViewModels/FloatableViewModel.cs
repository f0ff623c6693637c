/*
 * Holds the docked or floating state of a panel and switches it with one command. When floating,
 * the command asks the window service to close the float window and then docks; otherwise it shows
 * a float window sized from ActualHeight and ActualWidth, then floats. DockWindow and FloatWindow
 * set IsVisible and IsFloating to opposite values and raise OnDock or OnFloat so listeners can
 * react.
 */
using System;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Models;
using MvvmCross.Platform;
using Unity;
using RenveLor.Resources.Strings;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
	public class FloatableViewModel : MvxViewModel
	{
		private IDockFloatWindowService windowService;

		public event Action OnFloat;

		public event Action OnDock;

		private double width;
		public double Width
		{
			get { return width; }
			set
			{
				width = value;
				RaisePropertyChanged(() => Width);
			}
		}

		private bool isFloating;
		public bool IsFloating
		{
			get { return isFloating; }
			set 
			{
				isFloating = value;
				RaisePropertyChanged(() => IsFloating);
			}
		}

		private bool isVisible;

		public bool IsVisible
		{
			get { return isVisible; }
			set 
			{
				isVisible = value;
				RaisePropertyChanged(()=>IsVisible);
			}
		}

		public double ActualHeight { get; set; }

		public double ActualWidth { get; set; }

		private PropertyBindableCommand dockFloatCommand;
		public PropertyBindableCommand DockFloatCommand
		{
			get 
			{
				// Created on first access and then reused; the branch reads the isFloating field,
				// so the service call always comes before the state change.
				return dockFloatCommand ?? (dockFloatCommand = new PropertyBindableCommand(() => 
				{
					if (isFloating)
					{
						windowService.CloseFloatWindow(this);
						DockWindow();
					}
					else
					{
						windowService.ShowFloatWindow(this, ActualHeight, ActualWidth);
						FloatWindow();
					}
				}));
			}
		}

		public void DockWindow()
		{
			IsVisible = true;
			IsFloating = false;
			if (OnDock != null)
			{
				OnDock();
			}
		}

		public void FloatWindow()
		{
			IsVisible = false;
			IsFloating = true;
			if (OnFloat != null)
			{
				OnFloat();
			}
		}

		public FloatableViewModel(IDockFloatWindowService service)
		{
			IsVisible = true;
			IsFloating = false;
			windowService = service;
		}

		public string MenuTitleFloatDock
		{
			get 
			{ 
				return isFloating ? Resources.LABEL_DOCK : Resources.LABEL_FLOAT;
			}
		}
	}
}
