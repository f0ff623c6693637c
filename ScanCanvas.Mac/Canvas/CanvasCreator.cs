/*
 * Builds the Mac canvas view tree: a scroll view filling the parent view, then a GridPanel over
 * the scroll wrapper's DocumentView. Each layer's view is added to the grid's view, and its
 * wrapper is registered in the grid's Panels. Every layer method goes through one generic helper,
 * which sizes the new view to its host, initializes a new wrapper on it and re-arranges the grid.
 * A parent of the wrong kind makes a method return null.
 */
using AppKit;
using CoreGraphics;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// キャンバスを載せるビュー（Root）の上に、スクロール・グリッドと各層のビューを作る
    /// </summary>
    public class CanvasCreator : ICanvasCreator
    {
        public object Root { get; private set; }
        public object Main { get; private set; }

        public CanvasCreator(NSView root)
        {
            Root = root;
            // Main is the same view as Root.
            Main = root;
        }

        /// <summary>
        /// スクロールビューの作成（Root いっぱい）
        /// </summary>
        public IScrollViewerWrapper CreateScrollViewerForCanvas(object parent)
        {
            // A parent that is not an NSView gives null instead of an exception.
            var view = parent as NSView;
            if (view == null) { return null; }
            var scrollView = new NSScrollView(view.Bounds)
            {
                HasHorizontalScroller = true,
                HasVerticalScroller = true,
                AutohidesScrollers = true,
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
            };
            view.AddSubview(scrollView);
            return new ScrollViewerWrapper(scrollView);
        }

        /// <summary>
        /// グリッド（スクロールの中身）
        /// </summary>
        public IGridPanel CreateGrid(IScrollViewerWrapper scrollviewer)
        {
            var scrollViewer = scrollviewer as ScrollViewerWrapper;
            if (scrollViewer == null) { return null; }
            // With no panels yet, Arrange sizes the grid to its clip view, or keeps its own frame
            // size when it has none.
            var grid = new GridPanel(scrollViewer.DocumentView);
            grid.Arrange();
            return grid;
        }

        /// <summary>
        /// グリッドまたは Root の上に層を作る
        /// </summary>
        private T CreateCanvas<T>(object parent, SCLFlippedView view) where T : PanelWrapper, new()
        {
            var grid = parent as GridPanel;
            // The parent can be a GridPanel, whose view then hosts the layer, or a bare NSView
            // such as Root.
            var host = grid?.View ?? parent as NSView;
            if (host == null) { return null; }
            // The view starts at the host's full size; for grid children, Place recomputes its
            // frame during Arrange.
            view.Frame = new CGRect(CGPoint.Empty, host.Bounds.Size);
            host.AddSubview(view);
            // The new() constraint allows only a parameterless constructor, so the view is
            // attached afterwards through Init.
            var canvas = new T();
            canvas.Init(view);
            // Only grid children are added to Panels and re-laid out. A layer on a plain NSView is
            // sized once and never arranged again.
            if (grid != null)
            {
                grid.Panels.Add(canvas);
                grid.Arrange();
            }
            return canvas;
        }

        public IPanelWrapper CreateCanvasWrapper(IGridPanel parent)
        {
            return CreateCanvas<PanelWrapper>(parent, new SCLFlippedView());
        }

        public IShapeOperatorCanvas CreateShapeOperatorCanvas(object parent)
        {
            // This takes any parent, so the shape operator layer can sit on a view outside the
            // grid.
            return CreateCanvas<PanelWrapper>(parent, new SCLFlippedView());
        }

        public ICanvasContainer CreateCanvasContainer(IGridPanel parent)
        {
            // Only the figure layer uses SCLMainView, the view type that PanelWrapper.Owner passes
            // the canvas manager to.
            return CreateCanvas<CanvasContainer>(parent, new SCLMainView());
        }

        public ISelectionCanvasContainer CreateSelectionCanvasContainer(IGridPanel parent)
        {
            return CreateCanvas<SelectionCanvasContainer>(parent, new SCLFlippedView());
        }

        public ITopCanvasContainer CreateTopCanvasContainer(IGridPanel parent)
        {
            return CreateCanvas<TopCanvasContainer>(parent, new SCLFlippedView());
        }

        public ICanvasBack CreateCanvasBack(IGridPanel parent)
        {
            return CreateCanvas<CanvasBack>(parent, new SCLFlippedView());
        }

        public ITextObjectCanvasContainer CreateTextObjectCanvasContainer(IGridPanel parent)
        {
            return CreateCanvas<TextObjectCanvasContainer>(parent, new SCLFlippedView());
        }
    }
}
