/*
 * Collection view item for one shape. It shows an image and a tooltip on a button outlet and
 * passes clicks to ClickAction. When the button is a DraggableButton, it also stores the section
 * and position used for dragging.
 */
using System;
using System.Drawing;
using AppKit;
using Foundation;
using RenveLor.Mac.Views.CustomControl;

namespace RenveLor.Mac.Views.Cell
{
    /// <summary>
    /// シェイプ一覧のアイテムビュー
    /// </summary>
    [Register("ShapeItemView")]
    public class ShapeItemView : NSCollectionViewItem
    {
        public ShapeItemView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ShapeItemView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }

        public Action ClickAction { get; set; }

        /// <summary>
        /// 再利用の前準備としてオブジェクトの文字列を空にする
        /// NSCollectionViewで再利用される前に呼ばれるメソッドだがあまり機能していないような気がするので一応の処理
        /// </summary>
        [Export("prepareForReuse")]
        public void PrepareForReuse()
        {
            // Clears the title set by SetImage so a reused item starts blank.
            buttonShape.Title = "";
        }

        /// <summary>
        /// ビュー内の画像を設定する
        /// </summary>
        public void SetImage(NSImage image)
        {
            buttonShape.Image = image;
            // A non-empty title is set along with the image; PrepareForReuse empties it again.
            buttonShape.Title = ".";
        }

        /// <summary>
        /// ツールチップを設定する
        /// </summary>
        public void SetTooltip(string tooltip)
        {
            buttonShape.ToolTip = tooltip;
        }

        /// <summary>
        /// ドラッグ時に利用されるオブジェクト情報を設定する
        /// </summary>
        public void SetObjectInfo(int section, int position)
        {
            // Indexes are stored only when the outlet is a DraggableButton; a plain NSButton
            // ignores them.
            if (buttonShape is DraggableButton)
            {
                ((DraggableButton)buttonShape).Section = section;
                ((DraggableButton)buttonShape).Position = position;
            }
        }

        [Outlet]
        NSButton buttonShape { get; set; }

        [Action("onClickButtonShape:")]
        void onClickButtonShape(NSObject sender)
        {
            // Does nothing if no ClickAction is set.
            ClickAction?.Invoke();
        }

        void ReleaseDesignerOutlets()
        {
            // Disposes the outlet and clears the reference so it is not used afterwards.
            if (buttonShape != null)
            {
                buttonShape.Dispose();
                buttonShape = null;
            }
        }

    }
}
