/*
 * Declares a named layer with selected, visible and locked flags. It holds canvas objects and can
 * look them up by name, by position, or as a text object at a point.
 */
namespace ScanCanvas
{
    using ScanCanvas.Structures;

    public interface ILayer : ILayerContainer
    {
        string Name { get; set; }

        bool Selected { get; set; }
        bool Visible { get; set; }
        bool Locked { get; set; }

        /// <summary>
        /// AddSimple and MoveToThis return an int while RemoveSimple returns nothing. MoveToThis
        /// takes the target index before the object.
        /// </summary>
        int AddSimple(IScanCanvasObject obj);
        void RemoveSimple(IScanCanvasObject obj);
        bool Exists(IScanCanvasObject obj);

        int GetAllIndexOf(IScanCanvasObject obj);

        int GetAllFigureCount();

        void RemoveForGroup(IScanCanvasObject obj);
        void RemoveForMoveTo(IScanCanvasObject obj);

        void BeginUpdate();
        void EndUpdate();

        void SortByZ();
        int MoveToThis(int index, IScanCanvasObject obj);

        IScanCanvasObject FindScanCanvasObjectByName(string name);

        IFreeForm FindTextObject(DoublePoint p, IScanCanvasObject obj = null);

        Rect GetBoundsOfAllShapes();

        IFreeForm FindFreeFormByPosition(DoublePoint pos);
    }
}
