/*
 * Declares a callback type taking one DXFEntity, plus two value structs: one bundles a scale
 * point, a DXFMatrix and a DXFInsert, and the other holds float edges, z values and corner points.
 */
using ScanCanvas;

namespace DXFImport
{
    public delegate void CADEntityProc(DXFEntity Ent);

    public struct CADIterate
    {
        public SFPoint Scale;
        public DXFMatrix matrix;
        public DXFInsert Insert;
    }

    public struct FRect
    {
        public float left;
        public float top;
        public float z1;
        public float right;
        public float bottom;
        public float z2;

        public SFPoint topLeft;
        public SFPoint bottomRight;
    }
}
