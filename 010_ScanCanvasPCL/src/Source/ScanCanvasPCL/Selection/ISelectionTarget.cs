/*
 * Describes objects that report whether they are selected and whether they overlap a given
 * rectangle.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public interface ISelectionTarget
	{
		bool Selected { get; }
		bool IsOverlap(Rect rect);
	}
}
