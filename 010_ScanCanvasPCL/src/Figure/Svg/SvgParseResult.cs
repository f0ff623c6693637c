/*
 * Pairs the path data produced by one parse with a single status code saying whether the parse
 * succeeded, warned or failed.
 */
using ScanCanvas.Figure.Svg.PathData;

namespace ScanCanvas.Figure.Svg
{
	public class SvgParseResult
	{
		public SvgPathDataList PathDataList { get; }
		public SvgParseError Error { get; }

		public SvgParseResult(SvgPathDataList list, SvgParseError error)
		{
			PathDataList = list;
			Error = error;
		}

		public enum SvgParseError
		{
			None,
			XmlError,
			TagWarn,
			TagError,
			NoElement,
		}
	}
}
