/*
 * A view that raises DidMoveToWindow when it is placed in a window, so a controller can reach the
 * window once it exists.
 */
using System;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
	public partial class WebViewDialogView : ViewBase
	{
		#region Computed Properties
		#endregion

		#region Constructors

		public WebViewDialogView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public WebViewDialogView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		#endregion
		#region Public Events
		public event Action DidMoveToWindow;
		#endregion

		#region Override Methods
		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();

			DidMoveToWindow?.Invoke();
			// Clearing the handlers makes each subscription fire once; later moves notify nobody
			// unless someone subscribes again.
			DidMoveToWindow = null;
		}
		#endregion
	
	}
}
