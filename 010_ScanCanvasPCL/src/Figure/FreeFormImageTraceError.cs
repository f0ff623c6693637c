/*
 * Only None, value 0, is defined, and it is also the default.
 */
namespace ScanCanvas.Figure
{
	public enum FreeFormImageTraceError
	{
		None,
	}
}
