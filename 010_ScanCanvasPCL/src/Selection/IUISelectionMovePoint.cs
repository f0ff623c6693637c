/*
 * Point shape whose Center can only be set, not read.
 */
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface IUISelectionMovePoint : INativeShapeOwner
	{
        bool IsVisible { get; set; }

        DoublePoint Center { set; }
	}
}
