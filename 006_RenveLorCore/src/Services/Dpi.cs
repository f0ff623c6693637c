/*
 * Holds horizontal and vertical resolution as floats, narrowed from the double constructor
 * arguments; both remain publicly settable.
 */
namespace RenveLor.Core.Services
{
    public class Dpi
    {
        public float VerticalDpi { get; set; }
        public float HorizontalDpi { get; set; }

        public Dpi(double horizontalDpi, double verticalDpi)
        {
            this.VerticalDpi = (float) verticalDpi;
            this.HorizontalDpi = (float)horizontalDpi;
        }
    }
}
