/*
 * Uses the same pointer-then-counts pattern as GEO_TR_FPointArray, laid out sequentially for
 * interop.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct GEO_TR_FPointArrayArray
	{
		public IntPtr pFPointArray;
		public uint nFPointArray;
		public uint    nAlloc;
	}
}
