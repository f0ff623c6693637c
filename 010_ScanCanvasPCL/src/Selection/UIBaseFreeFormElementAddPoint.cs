/*
 * Abstract add-point marker that shares stroke and border size constants and lets callers set its
 * visibility and centre.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseFreeFormElementAddPoint
	{
		protected static readonly int BorderWidth = 2;
		/// <summary>
		/// With BorderWidth 2, BorderSize comes to 4.
		/// </summary>
		protected static readonly int BorderSize = BorderWidth + 2; // 2は外周2ドットの意味
		public static readonly long PathStroke = 0x800000ff;
		public static readonly long FillStroke = 0x80ffffff;

		public abstract bool IsVisible { set; }
		public abstract DoublePoint Center { set; }
	}
}
