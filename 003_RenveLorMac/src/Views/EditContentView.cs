/*
 * Defines an AppKit view whose native-handle and coder construction paths both run one shared
 * Initialize step.
 */
namespace RenveLor.Mac.Views
{
	[Foundation.Register (nameof(EditContentView))]
    public class EditContentView : AppKit.NSView
    {
		public EditContentView (System.IntPtr handle) : base (handle)
		{
			this.Initialize ();
		}

		/// <summary>
		/// Exporting initWithCoder: lets the Objective-C runtime construct this view when loading
		/// it from a nib or storyboard.
		/// </summary>
		[Foundation.Export ("initWithCoder:")]
		public EditContentView (Foundation.NSCoder coder) : base (coder) 
		{
			this.Initialize ();
		}

		void Initialize ()
		{
		}
    }
}
