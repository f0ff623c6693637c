using Foundation;

namespace RenveLor.Mac.Views
{
	[Register ("ContentsCatalogDialogViewController")]
	partial class ContentsCatalogDialogViewController
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
