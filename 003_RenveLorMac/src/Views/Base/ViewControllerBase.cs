/*
 * Base for MvvmCross view controllers that adds the same edit-commit behaviour as
 * TextFieldMonitoringViewController within a fixed setup order. ViewDidLoad hooks buttons that
 * have no action, creates the monitoring helper, then calls the subclass's InitializeViews and
 * SetBindings before it collects the NumericUpDownView controllers. Helper methods swap
 * placeholder views for views built from other view models, and a window-close hook forwards to
 * OnWindowClose.
 */
using System;
using Foundation;
using AppKit;
using System.Linq;
using RenveLor.Mac.Utils;
using MvvmCross.Core.ViewModels;
using RenveLor.Mac.Views.CustomControl;
using System.Collections.Generic;
using MvvmCross.Platforms.Mac.Views;

namespace RenveLor.Mac.Views.Base
{
	public abstract class ViewControllerBase : MvxViewController
	{
		/// <summary>
		/// Created in ViewDidLoad; RemoveFirstResponderFromTextField and ApplyEditingValues need it
		/// and its collected field list first.
		/// </summary>
		private TextFieldMonitoring monitoring;

		protected abstract void InitializeViews ();
		protected abstract void SetBindings ();

		public ViewControllerBase (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public ViewControllerBase (NSCoder coder) : base (coder)
		{
		}

		public ViewControllerBase (string viewName) : base (viewName)
		{
		}

		public ViewControllerBase ()
		{
		}

		public ViewControllerBase (string viewName, NSBundle bundle) : base (viewName, bundle)
		{
		}

		protected virtual void OnWindowClose ()
		{
		}

		protected virtual void OnViewAppearAtFirstTime ()
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			foreach (var button in View.GetAllSubViews ().OfType<NSButton> ()) {
				if (button.Action == null) {
					button.Activated += (o, e) => {
						this.ApplyEditingValues ();
					};
				}
			}

			monitoring = new TextFieldMonitoring ();
			InitializeViews ();
			SetBindings ();
			// Collected last, so fields created by InitializeViews are found.
			monitoring.InitializeTextFields (InitializeTextFields ());
		}

		public override void ViewDidAppear ()
		{
			base.ViewDidAppear ();
			// A handler is added on each appearance, so a view that appears twice runs
			// OnWindowClose twice when its window closes.
			View.Window.WillClose += (o, e) => {
				OnWindowClose ();
			};
		}

		protected NSViewController ReplacePlaceHolderViewWithViewModel (NSView placeHolderView, MvxViewModel actualViewModel)
		{
			// Only the new controller's view enters the hierarchy here; the controller itself is
			// returned to the caller.
			var controller = actualViewModel.CreateViewController ();
			placeHolderView.ReplacePlaceHolderView (controller.View);
			return controller;
		}

		protected NSViewController ReplacePlaceHolderViewAndConstraintsWithViewModel<VMType> (NSView placeHolderView, VMType actualViewModel)
			where VMType : MvxViewModel
		{
			var controller = actualViewModel.CreateViewController<VMType> ();
			// Same as the untyped variant, but it uses the typed factory and the constraint-aware
			// replacement.
			placeHolderView.ReplacePlaceHolderViewAndConstraints (controller.View);
			return controller;
		}

		protected virtual IEnumerable<NumericUpDownView> InitializeTextFields()
		{
			return View.GetAllSubViews ().OfType<NumericUpDownView> ();
		}

		protected void UpdateValue(string name)
		{
			ViewUtil.UpdateValue (this, name);
		}

		public virtual void RemoveFirstResponderFromTextField()
		{
			monitoring.RemoveFirstResponderFromTextField ();
		}

		protected void ApplyEditingValues()
		{
			monitoring.ApplyEditingValues ();
		}
	}
}
