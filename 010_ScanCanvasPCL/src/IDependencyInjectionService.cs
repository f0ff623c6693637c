/*
 * Declares figure kinds, callback delegates for walking and testing objects and containers, and a
 * service interface that hands out builders, factories, UI context, events and thumbnail creation,
 * plus a per-manager device configuration step.
 */
using ScanCanvas.Fcmx;

namespace ScanCanvas
{
    /// <summary>
    /// Image, Path and Common are aliases equal to image, path and unknown.
    /// </summary>
    public enum FigureType
    {
        unknown,
        path,
        image,
        Image = image,
        Path = path,
        Common = unknown,
    }
    public delegate void GetAllObjectsCallback(IScanCanvasObject obj);
    public delegate bool CheckObjectCallback(IScanCanvasObject obj);
    public delegate bool CheckGroupOrFormCallback(IGroup group, IFreeForm form);
    public delegate object ContainerCallback(int depth, object container, IOrderContainerInfo info);

    public interface IDependencyInjectionService
    {
        IFigureBuilder FigureBuilder { get; }
        IFreeFormFactory FreeFormFactory { get; }
        ITextGeometryCreator TextGeometryCreator { get; }
        IUIContext UIContext { get; }
        IEvents Events { get; }
        IThumbnailCreator ThumbnailCreator { get; }
        void DeviceDependentConfig(IManager manager);
    }
}
