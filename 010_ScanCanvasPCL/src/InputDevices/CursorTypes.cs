/*
 * None is 0 and the default. Aliases share values: MoveCursor, Locked, SizeAll and Move equal
 * Size, HandSelect equals Cross, and Text equals IBeam, so a switch may list only one name per
 * value.
 */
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
		MoveCursor = Size, MovePointCursor = MovePoint, PathCreaterNESWResizeCursor = SizeNESW, PathCreaterNSResizeCursor = SizeNS, PathCreaterNWSEResizeCursor = SizeNWSE, PathCreaterWEResizeCursor = SizeWE, SelectionWaitCursor = Wait,
		Default = None, HandSelect = Cross, Text = IBeam, Locked = Size, SizeAll = Size, Move = Size, ResizeNESW = SizeNESW, ResizeNS = SizeNS, ResizeNWSE = SizeNWSE, ResizeEW = SizeWE,
	}
}
