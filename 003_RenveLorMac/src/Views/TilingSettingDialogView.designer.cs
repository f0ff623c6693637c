using System;
using System.Web;

using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;


using Foundation;
using WebKit;
using AppKit;

namespace RenveLor.Mac.Views
{
	[Register ("TilingSettingDialogView")]
	public partial class TilingSettingDialogView : Base.ViewBase
	{
		public TilingSettingDialogView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public TilingSettingDialogView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}
	}
}
