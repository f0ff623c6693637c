/*
 * Left is an alias of upper, value 0; bottom is 1.
 */
namespace ScanCanvas
{
	public enum RulerIndicaterPosition
	{
		upper,
		bottom,
		Left = upper,
	}
}
