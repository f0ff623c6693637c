/*
 * Immutable integer width and height of a thumbnail block, set only by the constructor.
 */
namespace ScanCanvas.Fcmx
{
    public class ThumbnailBlockSize
    {
        public int Width { get; private set; }

        public int Height { get; private set; }

        public ThumbnailBlockSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
