/*
 * Collection-view item that exposes Image, Tooltip and IsEnabled as key-value observable
 * properties for bindings from its XIB, and passes visual state on to the imageWithCustomTooltip
 * outlet. The enabled state dims that outlet to half opacity, and SetCustomTooltip hands a window
 * controller to it; both dereference the outlet, so they need the view loaded first.
 */
using System;
using System.Linq;

using Foundation;
using AppKit;
using RenveLor.Mac.Views.CustomControl;
using SkiaSharp;

namespace RenveLor.Mac.Views.Cell
{
	[Register("ControlItemController")]
	public partial class ControlItemController : NSCollectionViewItem
	{
		NSImage image;
		string tooltip;
		/// <summary>
		/// Starts true, so an item is fully opaque until IsEnabled is set to false.
		/// </summary>
		bool isEnabled = true;

		#region Constructors

		// Called when created from unmanaged code
		public ControlItemController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ControlItemController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public ControlItemController() : base("ControlItem", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

		//strongly typed view accessor
		public new ControlItem View
		{
			get
			{
				return (ControlItem)base.View;
			}
		}

		[Export("Image")]
		public NSImage Image
		{
			get
			{
				return this.image;
			}
            set
            {
                WillChangeValue("Image");
                this.image = value;
                DidChangeValue("Image");
            }
		}

		[Export("IsEnabled")]
		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				WillChangeValue("IsEnabled");
				this.isEnabled = value;
				// Enabled gives alpha 1 and disabled gives 0.5; the outlet is only connected once
				// the NIB has loaded.
				this.imageWithCustomTooltip.AlphaValue = (value ? 1f : 0.5f);
				DidChangeValue("IsEnabled");
			}
		}

		[Export("Tooltip")]
		public string Tooltip
		{
			get
			{
				return this.tooltip;
			}
            set
            {
                WillChangeValue("Tooltip");
                this.tooltip = value;
                DidChangeValue("Tooltip");
            }
		}

		/// <summary>
		/// Forwards the window controller to the outlet view, which needs the view loaded.
		/// </summary>
		public void SetCustomTooltip(NSWindowController wc)
		{
			this.imageWithCustomTooltip.SetCustomTooltip(wc);
		}
	}
}
