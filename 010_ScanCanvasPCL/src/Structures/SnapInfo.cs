using ScanCanvas.Canvas;

namespace ScanCanvas.Structures
{
    /// <summary>
    /// A class representing a point a point that would snap to an object for FSTool.
    /// </summary>
    public class SnapInfo
    {
        /// <summary>
        /// The location of the snap.
        /// </summary>
        public DoublePoint Pt { get; private set; }

        /// <summary>
        /// The object that the snap point is snapping to.
        /// </summary>
        public IScanCanvasObject Obj { get; private set; }

        /// <summary>
        /// Creates a snap info object.
        /// </summary>
        /// <param name="obj">The object being snapped to.</param>
        /// <param name="pt">The point at which to snap the background object.</param>
        public SnapInfo(IScanCanvasObject obj, DoublePoint pt)
        {
            // Both arguments are stored as given, with no check, so a null obj is kept. The
            // private setters mean neither value changes after construction.
            Pt = pt;
            Obj = obj;
        }
    }
}
