using ScanCanvas.Structures;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// Image queries that work on raw image bytes rather than file paths, except ImageFormatChk.
    /// </summary>
    public interface IImageService
    {
        /// <summary>A bitmap data is read and the size is output  </summary>
        Point GetImageSize(byte[] imagedata);

        /// <summary>A bitmap data is read and DPI information is output </summary>
        Dpi GetDpi(byte[] imagedata);

        /// <summary> Get Screen DPI </summary>
        Dpi GetScreenDpi();

        /// <summary>Is this file image to deal with? </summary>
        bool ImageFormatChk(string path);

        /// <summary> For Tracing Image </summary>
        byte[] MakeTransmissionImage(byte[] SrcByteImage, double AlphaRate);
    }
}
