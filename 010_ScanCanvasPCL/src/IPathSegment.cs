/*
 * A collectable path segment with a settable end point.
 */
namespace ScanCanvas
{
    using ScanCanvas.Structures;

    public interface IPathSegment : ICollectable
	{
		DoublePoint EndPoint { get; set; }
	}
}
