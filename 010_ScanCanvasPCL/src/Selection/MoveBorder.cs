/*
 * Constants are inlined into callers, so changing them requires recompiling those callers.
 */
namespace ScanCanvas.Selection
{
	public static class MoveBorder
	{
		public const long BorderColor = 0x00ffffff;

		public const int BorderWidth = 8;
	}
}
