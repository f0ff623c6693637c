using Foundation;

namespace RenveLor.Mac.Views
{
	[Register ("AccountManagementDialogViewController")]
	partial class AccountManagementDialogViewController
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
