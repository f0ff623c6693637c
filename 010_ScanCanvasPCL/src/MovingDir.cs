/*
 * Values run left, up, right, down (0 to 3); Top and Bottom alias up and down.
 */
namespace ScanCanvas
{
	public enum MovingDir
	{
		left,
		up,
		right,
		down,
		Left = left, Up = up, Right = right, Down = down, Top = up, Bottom = down,
	}
}
