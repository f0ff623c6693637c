/*
 * Contract with one method, SetAllObjects, applied through an IManager.
 */
namespace ScanCanvas.Group
{
	public interface IFigureZIndexSetter
	{
		void SetAllObjects(IManager manager);
	}
}
