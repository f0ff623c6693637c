/*
 * Exposes a native shape as an untyped object.
 */
namespace ScanCanvas
{
    public interface INativeShapeOwner
    {
        object NativeShape { get; }
    }
}
