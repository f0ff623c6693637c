/*
 * Menu item that carries a menu-type name, set through EnumString, and parses it into
 * MainMenuUtils.MainMenuTypes.
 */
using System;
using AppKit;
using RenveLor.Mac.Utils;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
	[Register ("MainMenuItemView")]
	public class MainMenuItemView : NSMenuItem
	{
		public MainMenuItemView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public MainMenuItemView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		[Export("EnumString")]
		public string EnumString { get; set; }

		public MainMenuUtils.MainMenuTypes GetEnum()
		{
			MainMenuUtils.MainMenuTypes result;
			// A null, empty or unknown name yields No_Menu; numeric strings also parse, even when
			// no named member matches them.
			if (!Enum.TryParse (EnumString, out result)) {
				return MainMenuUtils.MainMenuTypes.No_Menu;
			}
			return result;
		}
	}
}
