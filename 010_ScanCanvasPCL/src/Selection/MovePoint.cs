/*
 * Constants are inlined into callers; BorderSize is defined as BorderWidth, so both stay 2.
 */
namespace ScanCanvas.Selection
{
	public static class MovePoint
	{
        public const long BorderColor = 0xff0000ff;
        
		public const long FillColor = 0x80ffffff;

        public const int BorderWidth = 2;

        public const int BorderSize = BorderWidth;

        public const int StrokeThicknessExpand = 10;
    }
}
