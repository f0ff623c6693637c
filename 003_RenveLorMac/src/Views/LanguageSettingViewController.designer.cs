using Foundation;
using System.CodeDom.Compiler;

namespace RenveLor.Mac.Views
{
	[Register ("LanguageSettingViewController")]
	partial class LanguageSettingViewController
	{
		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton buttonOK { get; set; }

		[Outlet]
		AppKit.NSArrayController tableArray { get; set; }

		[Outlet]
		AppKit.NSTableView tableLanguage { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
            if (buttonOK != null) {
				buttonOK.Dispose ();
				buttonOK = null;
			}

			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}

			if (tableLanguage != null) {
				tableLanguage.Dispose ();
				tableLanguage = null;
			}

			if (tableArray != null) {
				tableArray.Dispose ();
				tableArray = null;
			}
		}
	}
}
