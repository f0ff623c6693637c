using ScanCanvas;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// The interface of ScanCanvasObject Owner
    /// </summary>
    public interface IScanCanvasObjectOwner
    {
        /// <summary>
        /// Get IScanCanvasObject or its subclass
        /// </summary>
        IScanCanvasObject ScanCanvasObject { get;}
    }
}
