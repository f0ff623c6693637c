/*
 * Mouse event data for hits on parts of a free-form figure. The point variant also carries the
 * element point that was hit, and the line variant carries only the figure. Both set SCObject
 * through the base's protected setter.
 */
namespace ScanCanvas.Structures
{
    using ScanCanvas.Figure;
    using ScanCanvas.Selection;

    public class SCElementPointMouseEventArgs : SCSelectionFrameBaseMouseEventArgs
    {
        public IUIFreeFormElementPoint ElementPoint { get; private set; }

        public SCElementPointMouseEventArgs(IScanCanvasObject freeForm, IUIFreeFormElementPoint elementPoint)
        {
            this.SCObject = freeForm;
            this.ElementPoint = elementPoint;
        }
    }

    public class SCElementLineMouseEventArgs : SCSelectionFrameBaseMouseEventArgs
    {
        public SCElementLineMouseEventArgs(IScanCanvasObject freeForm)
        {
            this.SCObject = freeForm;
        }
    }
}
