using Foundation;

namespace RenveLor.Mac.Views
{
	[Register ("WebViewDialogView")]
	partial class WebViewDialogView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
