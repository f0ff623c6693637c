/*
 * Holds recent-files menu items, either as command entries or as separators, chosen by which
 * constructor is called.
 */
using System.Windows.Input;

namespace RenveLor.Core.DisplayObjects
{
	/// <summary>
	/// 最近使用のファイルメニュー項目クラス。
	/// </summary>
	public class RecentFilesMenuItem
	{
		/// <summary>
		/// Builds a normal entry that is enabled unless told otherwise.
		/// </summary>
		public RecentFilesMenuItem(string name, string toolTip, ICommand command, bool isEnabled = true)
		{
			this.DisplayName = name;
			this.ToolTip = toolTip;
			this.Command = command;
			this.IsSeparator = false;
			this.IsEnabled = isEnabled;
		}

		/// <summary>
		/// Builds a separator: empty name, no command and disabled, so it cannot be invoked.
		/// </summary>
		public RecentFilesMenuItem()
		{
			this.DisplayName = "";
			this.ToolTip = null;
			this.Command = null;
			this.IsSeparator = true;
			this.IsEnabled = false;
		}

		public ICommand Command { get; set; }

		public string DisplayName { get; set; }

		public string ToolTip { get; set; }

		public bool IsSeparator { get; set; }

		public bool IsEnabled { get; set; }
	}
}
