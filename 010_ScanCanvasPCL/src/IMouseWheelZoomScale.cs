/*
 * Computes a scale from an integer wheel delta and the current scale.
 */
namespace ScanCanvas
{
    public interface IMouseWheelZoomScale
    {
        double GetScale(int delta, double scale);
    }
}
