/*
 * Sequential interop struct: the pRegions pointer, then nRegions and nAlloc as uint.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct TraceRegionsSet
	{
		public IntPtr pRegions;
		public uint nRegions;
		public uint nAlloc;
	}
}
