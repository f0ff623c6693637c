/*
 * Unlike its sibling structs, it holds a managed UDPaths array and int count fields.
 */
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	[StructLayout(LayoutKind.Sequential)]
	public struct UDPathsSet
	{
		public UDPaths[] pPaths;
		public int nPaths;
		public int nAlloc;
	}
}
