/*
 * Holds an integer X and Y read from a coordinate element and converts them to a DoublePoint for
 * geometry code.
 */
using System.Xml.Linq;
using ScanCanvas.Structures;

namespace ScanCanvas.Fcmx
{
    public class FcmxCoordinateData
    {
        public int X { get; }
        public int Y { get; }

        public FcmxCoordinateData(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Reads the X and Y children with explicit XElement-to-int casts; a missing child makes
        /// the cast throw ArgumentNullException.
        /// </summary>
        public static FcmxCoordinateData FromXml(XContainer element)
        {
            return new FcmxCoordinateData((int)element.Element("X"), (int)element.Element("Y"));
        }

        public DoublePoint ToDoublePoint()
        {
            return new DoublePoint(X, Y);
        }
    }
}
