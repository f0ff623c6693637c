/*
 * Control line with write-only visibility, a selection state and a test for whether it contains a
 * point.
 */
namespace ScanCanvas.Selection
{
	public interface IUIFreeFormBezierControlLine
	{
		bool IsVisible { set; }
		void Update();
		void SetSelected(bool isSelected);
		bool HasPoint(IUIFreeFormElementPoint point);
	}
}
