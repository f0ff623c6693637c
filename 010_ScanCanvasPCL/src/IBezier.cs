/*
 * A path segment that also carries two readable and writable control points.
 */
using ScanCanvas.Structures;

namespace ScanCanvas
{
    public interface IBezier : IPathSegment, ICollectable
    {
        DoublePoint ControlPoint1 { get; set; }
        DoublePoint ControlPoint2 { get; set; }
    }
}
