/*
 * SIZE aliases point (0); values run from point (0) to locked (5).
 */
namespace ScanCanvas
{
	public enum UpdateElement
	{
		point,
		angle,
		look,
		visible,
		selected,
		locked,
		SIZE = point,
	}
}
