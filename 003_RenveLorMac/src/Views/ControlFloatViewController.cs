/*
 * Hosts the view model's current control-mode content inside a placeholder view and pins it to all
 * four edges of its parent. The controller's Title is taken from that hosted controller. When the
 * window closes and it is a FloatDialog, the view model's closing command runs. The binding set is
 * created and applied with no bindings in it.
 */
using System;

using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;


using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Windows;


namespace RenveLor.Mac.Views
{
	[Register("ControlFloatViewController")]
	public class ControlFloatViewController : Base.ViewControllerBase
	{
		public new ControlFloatView View	{ get { return (ControlFloatView)base.View; } }
		public new ControlFloatViewModel ViewModel
		{ 
			get { return (ControlFloatViewModel)base.ViewModel; }
			set { base.ViewModel = (MvvmCross.Core.ViewModels.IMvxViewModel)value; }
		}

		/// <summary>
		/// Returns null until InitializeViews has stored a hosted controller, and stays null if the
		/// placeholder replacement produced none.
		/// </summary>
		public override string Title { 
			get { return vcContent?.Title; }
		}

		NSViewController vcContent;

		#region Constructors
		public ControlFloatViewController (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public ControlFloatViewController (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		public ControlFloatViewController () : base("ControlFloatView", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize() {
		}
		#endregion

		/// <summary>
		/// This method is called one time only when view is loaded
		/// </summary>
		protected override void InitializeViews() {
			View.WantsLayer = true;
			View.Layer.BackgroundColor = ColorUtil.PanelBackgroundColor.CGColor;
			// Swaps the conView placeholder for the view of the view model's current control mode;
			// every later step depends on a non-null result.
			vcContent = ReplacePlaceHolderViewWithViewModel(conView, ViewModel.CurrentControlModeViewModel);
			if (vcContent != null) {
				NSView parent = vcContent.View.Superview;

				// Disables autoresizing-mask translation so that the four explicit constraints
				// below are the only ones placing the content; otherwise the generated mask
				// constraints could conflict with them.
				vcContent.View.TranslatesAutoresizingMaskIntoConstraints = false;

				// Multiplier 1 and constant 0 make each edge coincide with the same edge of the
				// parent, so the content fills the parent exactly.
				ViewUtil.addConstraint(vcContent.View, parent, NSLayoutAttribute.Top, NSLayoutAttribute.Top, NSLayoutRelation.Equal, 1, 0);
				ViewUtil.addConstraint(vcContent.View, parent, NSLayoutAttribute.Bottom, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, 1, 0);
				ViewUtil.addConstraint(vcContent.View, parent, NSLayoutAttribute.Right, NSLayoutAttribute.Right, NSLayoutRelation.Equal, 1, 0);
				ViewUtil.addConstraint(vcContent.View, parent, NSLayoutAttribute.Left, NSLayoutAttribute.Left, NSLayoutRelation.Equal, 1, 0);
			}
		}

		protected override void SetBindings()
		{
			var set = this.CreateBindingSet<ControlFloatViewController, ControlFloatViewModel>();
			set.Apply();
		}

		#region Override Methods
		protected override void OnWindowClose() {
			base.OnWindowClose();

			// The closing command runs only for floating dialog windows; in any other window only
			// the base close handling runs.
			if (View.Window is FloatDialog)
				ViewModel.ClosingWindowCommand.Execute();
		}
		#endregion

		#region Outlets
		[Outlet]
		private NSView conView { get; set; }

		private void ReleaseDesignerOutlets() {
			if (conView != null) {
				conView.Dispose();
				conView = null;
			}
		}
		#endregion
	}
}
