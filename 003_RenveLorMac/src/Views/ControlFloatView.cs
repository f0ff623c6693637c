using System;
using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
	/// <summary>
	/// Interface Builder files find this class by the registered name, so renaming it breaks their
	/// lookup.
	/// </summary>
	[Register("ControlFloatView")]
	public class ControlFloatView : ViewBase {
		#region Constructors

		// Called when created from unmanaged code
		public ControlFloatView (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ControlFloatView (NSCoder coder) : base (coder)
		{
			// Each creation path must call Initialize, or setup is skipped.
			Initialize();
		}

		// Shared initialization code
		private void Initialize() {
		}
		#endregion
	}
}
