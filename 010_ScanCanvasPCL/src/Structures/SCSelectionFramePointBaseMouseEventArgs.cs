/*
 * Mouse event data carrying a canvas object that only subclasses can set.
 */
namespace ScanCanvas.Structures
{
    public class SCSelectionFramePointBaseMouseEventArgs : SCMouseEventArgs
    {
        public IScanCanvasObject SCObject
        {
            get;
            protected set;
        }
    }
}
