/*
 * Combines a shape operator canvas with a panel wrapper and adds cursor setting.
 */
namespace ScanCanvas
{
    using ScanCanvas.InputDevices;


    public interface IGridPanel : IShapeOperatorCanvas, IPanelWrapper
    {
        void SetCursor(CursorTypes cursorType);
    }
}
