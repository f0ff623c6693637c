namespace ScanCanvas
{
	public enum MovingDir
	{
		left,
		up,
		right,
		down,
	}
}
