/*
 * Supplies the pixel size of the image bytes held by the base class. The bytes are decoded once
 * with BitmapFrame and the result is cached for later calls.
 */
using ScanCanvas.ImageTrace;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;
using System.IO;
using System.Windows.Media.Imaging;

namespace ScanCanvas.Figure
{
    public class BackgroundImage : BackgroundImageBase
    {
        public BackgroundImage(byte[] imageData) : base(imageData)
        {
        }

        #region BaseImage

        /// <summary>
        /// The field stays null until the first GetSize call.
        /// </summary>
        private DoubleSize? size = null;

        protected override DoubleSize GetSize()
        {
            if (!size.HasValue)
            {
                using (MemoryStream ms = new MemoryStream(Source))
                {
                    // OnLoad caching reads the whole image while the stream is still open, so
                    // disposing the stream afterwards is harmless. Pixel dimensions are used, not
                    // DPI-scaled ones.
                    BitmapFrame frame = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    size = new DoubleSize(frame.PixelWidth, frame.PixelHeight);
                }
            }
            return size.Value;
        }

        #endregion
    }
}
