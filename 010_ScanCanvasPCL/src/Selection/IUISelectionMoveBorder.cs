/*
 * Border shape whose PathGeometry can only be set, not read.
 */
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface IUISelectionMoveBorder : INativeShapeOwner
	{
		bool IsVisible { get; set; }
		PathGeometry Data { set; }
	}
}
