/*
 * View for the web dialog that raises DidMoveToWindow when it is placed in a window. This lets the
 * controller hook window events that cannot be reached before then.
 */
using System;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using Foundation;
using AppKit;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Models;
using CoreGraphics;

namespace RenveLor.Mac.Views
{
	[Register("WebViewDialogView")]
	public class WebViewDialogView : ViewBase
	{
		#region Constructors

		public WebViewDialogView(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public WebViewDialogView(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		void Initialize()
		{
		}

        /// <summary>
        /// One-shot event: it is cleared after firing, so handlers added before the first move run
        /// once. Later moves raise nothing unless new handlers are added.
        /// </summary>
        public event Action DidMoveToWindow;

        public override void ViewDidMoveToWindow()
        {
            base.ViewDidMoveToWindow();
            DidMoveToWindow?.Invoke();
            DidMoveToWindow = null;
        }
		#endregion

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
