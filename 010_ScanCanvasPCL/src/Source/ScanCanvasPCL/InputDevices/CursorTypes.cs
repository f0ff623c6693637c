namespace ScanCanvas.InputDevices
{
	public enum CursorTypes
	{
		None = 0,
		Arrow,
		Cross,
		IBeam,
		No,
		Size,
		MovePoint,
		AddPoint,
		SizeNESW,
		SizeNS,
		SizeNWSE,
		SizeWE,
		Wait,
		Hand,
		User,
	}
}
