/*
 * The values are explicit, so reordering the members keeps 0 and 1.
 */
namespace ScanCanvas.Rhinestone
{
	public enum FreeFormType
	{
		FreeForm = 0,
		RhinestoneFreeForm = 1
	}
}
