/*
 * Declares factories for the canvas view tree, whose parameter types fix the build order: a scroll
 * viewer from any parent object, then a grid inside that scroll viewer, then the canvas layers,
 * containers and background on that grid.
 */
namespace ScanCanvas
{
    public interface ICanvasCreator
    {
        object Root { get; }
        object Main { get; }
        IScrollViewerWrapper CreateScrollViewerForCanvas(object parent);
        IGridPanel CreateGrid(IScrollViewerWrapper scrollviewer);
        IPanelWrapper CreateCanvasWrapper(IGridPanel parent);

        IShapeOperatorCanvas CreateShapeOperatorCanvas(object parent);
        ICanvasContainer CreateCanvasContainer(IGridPanel parent);
        Canvas.ISelectionCanvasContainer CreateSelectionCanvasContainer(IGridPanel parent);
        Canvas.ITopCanvasContainer CreateTopCanvasContainer(IGridPanel parent);
        ICanvasBack CreateCanvasBack(IGridPanel parent);
        Canvas.ITextObjectCanvasContainer CreateTextObjectCanvasContainer(IGridPanel parent);
    }
}
