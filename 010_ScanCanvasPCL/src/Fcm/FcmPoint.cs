/*
 * Immutable integer point used for outline coordinates.
 */
namespace ScanCanvas.Fcm
{
    public class FcmPoint
    {
        public int X { get; }
        public int Y { get; }

        public FcmPoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }    
}
