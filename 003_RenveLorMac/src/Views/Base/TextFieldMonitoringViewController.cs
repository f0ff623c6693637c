/*
 * Keeps the numeric up-down fields inside a view controller in step with their pending edits. When
 * the view loads, each button that has no action selector gets a click handler that commits the
 * edits. The NumericUpDownView controllers found among the subviews are then handed to a
 * TextFieldMonitoring helper. Committing validates every field, ends editing, then posts the
 * toolbar's exit-text notification so observers learn that text editing has stopped.
 */
using System;
using AppKit;
using RenveLor.Mac.Utils;
using Foundation;
using RenveLor.Mac.Views.CustomControl;
using System.Collections.Generic;
using System.Linq;
using RenveLor.Core.Utils;

namespace RenveLor.Mac.Views.Base
{
	public class TextFieldMonitoringViewController:NSViewController
	{
		private TextFieldMonitoring monitoring;

		public TextFieldMonitoringViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public TextFieldMonitoringViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public TextFieldMonitoringViewController (string viewName, NSBundle bundle) : base (viewName, NSBundle.MainBundle)
		{
			Initialize ();
		}

		public TextFieldMonitoringViewController ()
		{
			Initialize ();
		}

		void Initialize ()
		{
			this.monitoring = new TextFieldMonitoring ();
		}

		#region Public Method

		public void RemoveFirstResponderFromTextField()
		{
			this.monitoring.RemoveFirstResponderFromTextField ();
		}


		#endregion

		#region Protected Method

		protected virtual IEnumerable<NumericUpDownView> InitializeTextFields()
		{
			return this.View.GetAllSubViews ().OfType<NumericUpDownView> ();
		}

		#endregion

		#region Override

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			foreach (var button in View.GetAllSubViews ().OfType<NSButton> ()) {
				// Buttons that already have an action selector are skipped, so only action-less
				// buttons commit edits on click.
				if (button.Action == null) {
					button.Activated += (o, e) => {
						this.SetValidateValueToTextField ();
					};
				}
			}

			// Runs after the base load so the view hierarchy exists; subclasses can override
			// InitializeTextFields to narrow the set.
			this.monitoring.InitializeTextFields (InitializeTextFields ());
		}

		protected void SetValidateValueToTextField()
		{
			monitoring.ApplyEditingValues ();
			NSNotificationCenter.DefaultCenter.PostNotificationName (ToolBarViewController.ExitTextObserverName, null);
		}

		#endregion

		protected void UpdateValue(string name)
		{
			ViewUtil.UpdateValue (this, name);
		}
	}

	internal class TextFieldMonitoring: NSObject
	{
		/// <summary>
		/// Null until InitializeTextFields runs, so both commit methods need that call first or the
		/// foreach throws.
		/// </summary>
		private IList<NumericUpDownController> numericUpDownControllers;

		public TextFieldMonitoring ()
		{
		}

		public void InitializeTextFields(IEnumerable<NumericUpDownView> textFields)
		{
			// ToList takes a snapshot, so fields added to the view later are not monitored.
			this.numericUpDownControllers = textFields.Select (v => v.Controller).ToList ();
		}

		public void ApplyEditingValues()
		{
			foreach(var controller in numericUpDownControllers)
			{
				controller.SetValidateValueToTextField ();
			}
			// Every field is validated before editing ends on any of them.
			RemoveFirstResponderFromTextField ();
		}

		public void RemoveFirstResponderFromTextField()
		{
			foreach (var controller in numericUpDownControllers) {
				controller.EndEditing ();
			}
		}
	}
}
