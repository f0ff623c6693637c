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
	[Register("NewsDialogView")]
	public partial class NewsDialogView : WebViewDialogView
	{

		public NewsDialogView(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public NewsDialogView(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{

		}

		void ReleaseDesignerOutlets()
		{
		}
	}

}
