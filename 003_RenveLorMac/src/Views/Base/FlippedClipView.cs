/*
 * Supplies a clip view whose origin is at the top left, built by copying an existing clip view's
 * background and document settings.
 */
using AppKit;

namespace RenveLor.Mac.Views.Base
{
	public class FlippedClipView:NSClipView
	{
		#region Override

		public override bool IsFlipped {
			get {
				return true;
			}
		}

		#endregion

		#region Public method

		public static NSClipView GetFlippedClipView(NSClipView currentClipView)
		{
			// Only background drawing, background colour and document view carry over; the new
			// view is not attached to any scroll view here.
			var result = new FlippedClipView () 
			{ 
				DrawsBackground = currentClipView.DrawsBackground, 
				BackgroundColor = currentClipView.BackgroundColor, 
				DocumentView = currentClipView.DocumentView
			};
			return result;
		}

		#endregion
	}
}
