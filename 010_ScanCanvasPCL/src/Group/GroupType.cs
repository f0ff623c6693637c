/*
 * Attach, Basic, Line and CRAFT all equal Asset, value 1.
 */
namespace ScanCanvas.Group
{
	public enum GroupType
	{
		Group,
		Asset,
		RhinestoneGroup_OrderMade,
		RhinestoneGroup_ReadyMade,
		PathFitting,
		ImageCrop,
		Prim,
		Special,
		Attach = Asset, Basic = Asset, Line = Asset, CRAFT = Asset,
	}
}
