/*
 * Defines the cell used by the sticker collection view. The collection item class has no behaviour
 * of its own; its view class draws the sticker. That view embeds a template preview in its first
 * subview. It redraws whenever the assigned template reports a change, and it fills its background
 * when that template is selected.
 */
using System;
using AppKit;
using Foundation;
using ScanCanvas.Canvas;
using ScanCanvas;
using RenveLor.Core.DisplayObjects;
using RenveLor.Mac.Utils;
using ObjCRuntime;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.DisplayObjects.Sticker;

namespace RenveLor.Mac.Views.Sticker
{
    [Register ("StickerCollectionItemView")]
    public class StickerCollectionItemView : NSCollectionViewItem
    {
        public StickerCollectionItemView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerCollectionItemView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
        private void ReleaseDesignerOutlets()
        {
        }
    }

    [Register ("StickerCollectionItem")]
    public class StickerCollectionItem : NSView
    {
        private StickerTemplateView TemplateView;
        /// <summary>
        /// Assigned only by SetTemplate.
        /// </summary>
        private StickerTemplateDisplayObject TemplateData { get; set; }

        public StickerCollectionItem(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public StickerCollectionItem(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The view must already have at least one subview; the preview is sized to that
            // container's bounds and added inside it.
            var container = Subviews[0];
            TemplateView = new StickerTemplateView(container.Bounds.Size);
            container.AddSubview(TemplateView);
        }

        public void SetTemplate(StickerTemplateDisplayObject Template)
        {
            TemplateData = Template;
            // Any property change on the template, including its selection state, triggers a
            // redraw of this cell.
            TemplateData.PropertyChanged += TemplateData_PropertyChanged;
            TemplateView.TemplateData = TemplateData;
            TemplateView.ScaleView();
        }

        void TemplateData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Display();
        }

        /// <summary>
        /// SetTemplate must have run before the first draw, because TemplateData is read here.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            // A selected template gets its whole bounds filled with the pressed-button colour.
            if(TemplateData.IsSelected)
            {
                ColorUtil.ConvertNSColorFromString(RenveLor.Resources.Controls.Colors.IconButtonBackgroundPressedColor).Set();
                NSGraphics.RectFill(Bounds);
            }
        }
    }
}
