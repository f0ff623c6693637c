/*
 * Shows the dialog for choosing the image-trace source. InitializeViews fills the title,
 * explanation and notes labels from localized resources, and it labels two custom buttons: one for
 * a local file and one for a cloud file. SetBindings routes each button's Activated event to
 * LocalFileSelectCommand or CloudFileSelectCommand. Cancel uses a plain event handler instead,
 * which sends the first common button to ButtonSelectedCommand. ReleaseDesignerOutlets disposes
 * and clears all seven outlets.
 */
using System;

using AppKit;
using Foundation;

using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Binding.BindingContext;

namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	/// <summary>
	/// Exposes the class to the Objective-C runtime under this name, which nib files use to find
	/// it.
	/// </summary>
	[Register ("ImageTraceFileSelectViewController")]
	public class ImageTraceFileSelectViewController : ViewControllerBase
	{
		#region Constructors

		// Called when created from unmanaged code
		public ImageTraceFileSelectViewController (nint handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ImageTraceFileSelectViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public ImageTraceFileSelectViewController () : base ("ImageTraceFileSelectView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		protected override void InitializeViews ()
		{
			labelTitle.StringValue = Resources.LABEL_IMAGE_TRACE_TITLE;
			labelExplain.StringValue = Resources.LABEL_IMAGE_TRACE_EXPLANATION;

			labelWarnTitle.StringValue = Resources.LABEL_IMAGE_TRACE_NOTES_TITLE;
			// Joins the four notes as bullet lines separated by Environment.NewLine, giving "-
			// n0", "- n1", "- n2" and "- n3" on separate lines with no trailing newline.
			labelWarn.StringValue = "- "+ Resources.LABEL_IMAGE_TRACE_NOTES0+ Environment.NewLine +"- "+
				Resources.LABEL_IMAGE_TRACE_NOTES1 + Environment.NewLine + "- "+
				Resources.LABEL_IMAGE_TRACE_NOTES2 + Environment.NewLine + "- "+
				Resources.LABEL_IMAGE_TRACE_NOTES3;

			buttonSelect.SetLabel (Resources.LABEL_IMAGE_TRACE_LOCAL_BUTTON_TITLE, Resources.LABEL_IMAGE_TRACE_LOCAL_BUTTON_BODY);
			buttonScan.SetLabel (Resources.LABEL_IMAGE_TRACE_CLOUD_BUTTON_TITLE, Resources.LABEL_IMAGE_TRACE_CLOUD_BUTTON_BODY);

			buttonCancel.Title = Resources.BUTTON_TITLE_CANCEL;
			// Cancel is not bound. It sends CommonButtonList[0] to ButtonSelectedCommand, so
			// ViewModel must be set and the list must hold at least one entry when the button is
			// clicked.
			buttonCancel.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
			};

			buttonSelect.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_LOCAL_BUTTON;
			buttonScan.ToolTip = Resources.TOOLTIP_IMAGE_TRACE_CLOUD_BUTTON;

		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<ImageTraceFileSelectViewController, ImageTraceFileSelectDialogViewModel> ();

			// "Activated" is bound by name, so the custom button type must expose an event with
			// that name for the binding to fire the command.
			set.Bind (buttonSelect).For("Activated").To(vm => vm.LocalFileSelectCommand);
			set.Bind (buttonScan).For("Activated").To(vm => vm.CloudFileSelectCommand);

			set.Apply ();
		}
		#endregion

		public new ImageTraceFileSelectView View {
			// Throws InvalidCastException if the controller's view is not an
			// ImageTraceFileSelectView.
			get { return (ImageTraceFileSelectView)base.View; }
		}

		public new ImageTraceFileSelectDialogViewModel ViewModel
		{
			get { return (ImageTraceFileSelectDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override string Title {
			get {
				return Resources.TITLE_IMAGE_TRACE;
			}
		}

		[Outlet]
		NSButton buttonCancel { get; set; }

		[Outlet]
		TitleAndMessageButtonView buttonScan { get; set; }

		[Outlet]
		TitleAndMessageButtonView buttonSelect { get; set; }

		[Outlet]
		NSTextField labelExplain { get; set; }

		[Outlet]
		NSTextField labelTitle { get; set; }

		[Outlet]
		NSTextField labelWarn { get; set; }

		[Outlet]
		NSTextField labelWarnTitle { get; set; }

		/// <summary>
		/// Each outlet is disposed only if it is set and is then nulled, so a second call does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}

			if (buttonSelect != null) {
				buttonSelect.Dispose ();
				buttonSelect = null;
			}

			if (buttonScan != null) {
				buttonScan.Dispose ();
				buttonScan = null;
			}

			if (labelExplain != null) {
				labelExplain.Dispose ();
				labelExplain = null;
			}

			if (labelTitle != null) {
				labelTitle.Dispose ();
				labelTitle = null;
			}

			if (labelWarn != null) {
				labelWarn.Dispose ();
				labelWarn = null;
			}

			if (labelWarnTitle != null) {
				labelWarnTitle.Dispose ();
				labelWarnTitle = null;
			}
		}
	}
}
