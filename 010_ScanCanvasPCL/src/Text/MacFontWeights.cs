/*
 * Names the four points on the 0–15 Mac weight scale that FontWeight returns directly, Normal also
 * being its fallback.
 */
namespace ScanCanvas.Text
{
    public static class MacFontWeights
    {
        public static int Thin { get; } = 0;
        public static int Normal { get; } = 5;
        public static int Bold { get; } = 9;
        public static int UltraBlack { get; } = 15;
    }
}
