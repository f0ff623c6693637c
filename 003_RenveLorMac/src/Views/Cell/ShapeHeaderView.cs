/*
 * Header view for the shape list that sets text and color on its label. The label is found by
 * scanning the view's direct subviews for the first NSTextField.
 */
using AppKit;
using CoreGraphics;
using System;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
    /// <summary>
    /// シェイプ一覧のヘッダービュー
    /// </summary>
    [Register("ShapeHeaderView")]
    public class ShapeHeaderView : NSView
    {
        public ShapeHeaderView(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public ShapeHeaderView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }

        /// <summary>
        /// ビュー内のラベルにタイトルを設定する
        /// </summary>
        public void SetTitle(string title)
        {
            // Only direct subviews are searched and only the first text field is changed; with no
            // text field this does nothing.
            foreach (NSView v in Subviews)
            {
                if (v is NSTextField)
                {
                    ((NSTextField)v).StringValue = title;
                    break;
                }
            }
        }

        /// <summary>
        /// ビュー内のラベルの色を設定する
        /// </summary>
        public void SetTextColor(NSColor color)
        {
            // Same search as SetTitle, so both methods always act on the same label.
            foreach (NSView v in Subviews)
            {
                if (v is NSTextField)
                {
                    ((NSTextField)v).TextColor = color;
                    break;
                }
            }
        }
    }
}
