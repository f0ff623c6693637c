using System;
using System.Web;

using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;

using ScanCanvas.Rhinestone;

using Foundation;
using WebKit;
using AppKit;

namespace RenveLor.Mac.Views
{
	[Register ("RhinestoneCountDialogView")]
	public partial class RhinestoneCountDialogView : Base.ViewBase
	{
		public RhinestoneCountDialogView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public RhinestoneCountDialogView(NSCoder coder) : base(coder)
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
