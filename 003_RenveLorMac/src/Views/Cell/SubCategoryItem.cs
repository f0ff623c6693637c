/*
 * An empty view and its collection view item controller for sub-category cells. The controller
 * exposes Image and Tooltip with key-value change notices so that bindings in the item's view
 * update.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{

	[Register("SubCategoryItem")]
	public class SubCategoryItem : NSView
	{		
		public SubCategoryItem(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		[Export("initWithCoder:")]
		public SubCategoryItem(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}


	[Register("SubCategoryItemController")]
	public class SubCategoryItemController : NSCollectionViewItem
	{
		/// <summary>
		/// Casts the base view, so the loaded view must be a SubCategoryItem or this property
		/// throws.
		/// </summary>
		public new SubCategoryItem View => (SubCategoryItem)base.View;

		public SubCategoryItemController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		[Export("initWithCoder:")]
		public SubCategoryItemController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the interface named "SubCategoryItem" from the main bundle.
		/// </summary>
		public SubCategoryItemController() : base("SubCategoryItem", NSBundle.MainBundle)
		{
			Initialize();
		}
		
		void Initialize()
		{
		}


		AppKit.NSImage image;
		[Export("Image")]
		public AppKit.NSImage Image {
			get => image;
			set {
				// Will/Did notices let bound controls redraw when the image or tooltip changes.
				WillChangeValue("Image");
				image = value;
				DidChangeValue("Image");
			}
		}

		string tooltip;
		[Export("Tooltip")]
		public string Tooltip {
			get => tooltip;
			set {
				WillChangeValue("Tooltip");
				tooltip = value;
				DidChangeValue("Tooltip");
			}
		}

		void ReleaseDesignerOutlets()
		{
		}

	}
}
