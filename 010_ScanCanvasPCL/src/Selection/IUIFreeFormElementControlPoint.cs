/*
 * Element point that also links to its settable StartEndPoint.
 */
namespace ScanCanvas.Selection
{
	public interface IUIFreeFormElementControlPoint : IUIFreeFormElementPoint
	{
		IUIFreeFormElementStartEndPoint StartEndPoint { get; set; }
	}
}
