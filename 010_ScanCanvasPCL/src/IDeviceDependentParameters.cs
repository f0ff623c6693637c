/*
 * Exposes a device's screen scale factor and DPI as read-only values.
 */
namespace ScanCanvas
{
    public interface IDeviceDependentParameters
    {
        double ScreenScale { get; }
        double DPI { get; }
    }
}
