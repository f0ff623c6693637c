/*
 * Sequential interop struct: the pointer pPath, then two uint fields.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct TRPaths
	{
		public IntPtr pPath;
		public uint nPath;
		public uint nAlloc;
	}
}
