using System;

using AppKit;
using Foundation;
using SkiaSharp;

namespace RenveLor.Mac.Views.Cell
{
	/// <summary>
	/// Registered under this name so the XIB can create it; every constructor goes through
	/// Initialize.
	/// </summary>
	[Register("ControlItem")]
	public class ControlItem : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ControlItem(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ControlItem(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Shared initialization code
		private void Initialize()
		{
		}

		#endregion
	}
}
