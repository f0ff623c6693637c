// Stands in for the outside DXFImport library (DXF reader): a point of the drawing.
namespace DXFImport
{
    public struct SFPoint
    {
        public float X;
        public float Y;
        public float Z;

        public SFPoint(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
