/*
 * Embeds GEO_TR_FPointArray by value, so its fields sit inline before pAuxInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct TRPath
	{
		public GEO_TR_FPointArray BezPath;
		public IntPtr pAuxInfo;
	}
}
