using System;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
	/// <summary>
	/// Both constructors call Initialize, so setup placed there runs whether the view comes from a
	/// XIB or a handle.
	/// </summary>
	[Register ("ImageTraceView")]
	public class ImageTraceView : ViewBase
	{
		#region Constructors

		// Called when created from unmanaged code
		public ImageTraceView (nint handle) : base (handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ImageTraceView (NSCoder coder) : base (coder)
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
