/*
 * Gives the engine the main screen's backing scale factor, 1 when there is no main screen, and a
 * fixed 72 points per inch.
 */
using AppKit;

namespace ScanCanvas.Geometry
{
    /// <summary>
    /// デバイス依存パラメータ（メイン画面の倍率と、AppKit の論理解像度）
    /// </summary>
    public class DeviceDependentParameter : IDeviceDependentParameters
    {
        public const double MacDPI = 72.0;

        public double ScreenScale => (double)(NSScreen.MainScreen?.BackingScaleFactor ?? 1);

        public double DPI => MacDPI;
    }
}
