/*
 * Mat enums: MatZoomTypes has no members, MatLayerSelectTypes has two.
 */
namespace RenveLor.Core.DisplayObjects
{
    public enum MatZoomTypes
    {
    }

    public enum MatLayerSelectTypes
    {
        Layer,
        Mat,
    }
}
