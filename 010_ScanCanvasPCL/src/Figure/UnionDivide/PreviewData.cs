/*
 * Sequential interop struct: a raw pointer followed by a uint.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct PreviewData
	{
		public IntPtr pPreviewData;
		public uint nData;
	}
}
