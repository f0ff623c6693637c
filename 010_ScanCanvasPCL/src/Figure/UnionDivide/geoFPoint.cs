/*
 * Mutable 2D point with double coordinates. Because it is a class, assignment shares one object,
 * so Clone makes an independent copy while CopyFrom overwrites this instance in place.
 */
namespace ScanCanvas.Figure.UnionDivide
{
    public class geoFPoint
    {
        public double fX;
        public double fY;
        
        #region constructor
        public geoFPoint()
        { }

        public geoFPoint(double x, double y)
        {
            fX = x;
            fY = y;
        }
        #endregion

        internal void CopyFrom(geoFPoint other)
        {
            this.fX = other.fX;
            this.fY = other.fY;
        }
        internal void Unit2Dot()
        {
        }

        internal geoFPoint Clone()
        {
            return new geoFPoint(this.fX, this.fY);
        }

        public override string ToString()
        {
            return string.Format("fX={0} fY={1}", fX, fY);
        }
    }
}
