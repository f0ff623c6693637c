namespace ScanCanvas
{
	public enum RulerIndicaterPosition
	{
		upper,
		bottom,
	}
}
