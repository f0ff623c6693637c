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
	[Register ("UpdateDialogView")]
	public partial class UpdateDialogView : Base.ViewBase
	{
		public UpdateDialogView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public UpdateDialogView(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		private void Initialize()
		{
		}
	}
}
