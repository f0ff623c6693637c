/*
 * Sequential layout fixes the field order for interop, so reordering fields changes what native
 * code sees.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct GEO_TR_FPointArray
	{
		public IntPtr pFPoint;
		public uint nFPoint;
		public uint nAlloc;
		public int bClosed;
	}
}
