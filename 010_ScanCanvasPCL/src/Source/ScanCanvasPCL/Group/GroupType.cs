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
	}
}
