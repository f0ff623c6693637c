/*
 * NSView with no behavior of its own, registered under the ShapeView name so that code can create
 * it for an NSCollectionView. Both constructors run an empty Initialize.
 */
using AppKit;
using System;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
    /// <summary>
    /// NSCollectionViewに登録するための機能的には何もしないビュー
    /// コードからビューを追加するのでXibには登録していない
    /// </summary>
    [Register("ShapeView")]
    public class ShapeView : NSView
    {
        public ShapeView(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public ShapeView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }
    }
}
