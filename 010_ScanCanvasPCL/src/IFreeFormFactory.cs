/*
 * Creates the selection frame for any canvas object and the point-editing frame for one free form,
 * each inside a selection canvas container. It also creates a background image from raw bytes.
 */
namespace ScanCanvas
{
    using Canvas;
    using ScanCanvas.Selection;

    public interface IFreeFormFactory
    {
        IUISelectionFrame CreateSelectionFrame(IScanCanvasObject scobject, ISelectionCanvasContainer canvasContainer);
        IUIFreeFormElementFrame CreateElementFrame(IFreeForm freeForm, ISelectionCanvasContainer canvasContainer);
        IBackgroundImage CreateBackgroundImage(byte[] imageData);
    }
}
