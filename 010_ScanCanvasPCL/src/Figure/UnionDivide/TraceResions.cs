/*
 * Same layout as TraceRegionsSet, plus a trailing int id field.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct TraceResions
	{
		public IntPtr pRegion;
		public uint nRegion;
		public uint nAlloc;
		public int id;
	}
}
