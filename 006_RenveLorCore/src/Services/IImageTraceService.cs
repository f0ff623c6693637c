using ScanCanvas.Structures;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// Image loading for tracing; GetImageInfo reports its results through ref parameters and a
    /// bool result.
    /// </summary>
    public interface IImageTraceService
    {
        /// <summary>
        /// Loads the raw image bytes from path.
        /// </summary>
        byte[] ReadImageByteData(string path);

        /// <summary>
        /// 画像データから、画像情報を取得
        /// </summary>
        /// <param name="ImageByteData"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="Xdpi"></param>
        /// <param name="Ydpi"></param>
        /// <param name="ImgType"></param>
        bool GetImageInfo(byte[] ImageByteData, ref int Width, ref int Height, ref float Xdpi, ref float Ydpi, ref ImageType ImgType);
    }
}
