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
	[Register ("ExportFcmDialogView")]
	public partial class ExportFcmDialogView : Base.ViewBase
	{
		public ExportFcmDialogView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public ExportFcmDialogView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}
	}
}
