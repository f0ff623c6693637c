/*
 * Embeds TRPath and TRPaths by value, followed by id, in sequential order.
 */
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct TraceRegion
	{
		public TRPath OutsidePath;
		public TRPaths InsidePaths;
		public int id;
	}
}
