using System;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
	/// <summary>
	/// The registered name is the Objective-C class name the XIB refers to; renaming it breaks
	/// loading from the XIB.
	/// </summary>
	[Register ("ImageTraceFileSelectView")]
	public class ImageTraceFileSelectView : ViewBase
	{
		#region Constructors

		// Called when created from unmanaged code
		public ImageTraceFileSelectView (nint handle) : base (handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ImageTraceFileSelectView (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion
	}
}
