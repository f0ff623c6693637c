/*
 * Defines the data model for union/divide operations, from smallest to largest. UDPath pairs a
 * Bezier point array with auxiliary data. UDRegion is one outside path plus a group of inside
 * paths. Regions are grouped into UDRegions and then into a UDRegionsSet. Most types store an
 * element array next to two integer fields, and Clone copies those integers unchanged. UDLine and
 * UDPolygon form a separate line-based model.
 */
using System;

namespace ScanCanvas.Figure.UnionDivide
{
    #region Path
    public class UDPathAuxInfo
    {
        public geoFRect BBox;
        public geoPointArray.geoFPointArray BrokenLine = new geoPointArray.geoFPointArray();

        internal UDPathAuxInfo Clone()
        {
            return new UDPathAuxInfo()
            {
                BBox = BBox.Clone(),
                BrokenLine = BrokenLine?.Clone()
            };
        }
    }

    public class UDPath
    {
        public geoPointArray.geoFPointArray BezPath = new geoPointArray.geoFPointArray();
        public UDPathAuxInfo pAuxInfo;

        internal UDPath Clone()
        {
            return new UDPath()
            {
                BezPath = BezPath?.Clone(),
                pAuxInfo = pAuxInfo?.Clone()
            };
        }
    }

    /// <summary>
    /// Because this is a struct, plain assignment copies the fields but shares the same pPath
    /// array. Clone is needed to get an independent array.
    /// </summary>
    public struct UDPaths
    {
        public UDPath[] pPath;
        public int nPath;
        public int nAlloc;

        internal UDPaths Clone()
        {
            UDPaths p;
            p = new UDPaths();
            if (pPath != null)
            {
                // The copy matches the array's Length rather than nPath. Each path is cloned in
                // depth, and null entries stay null.
                p.pPath = new UDPath[pPath.Length];
                for (int i = 0; i < pPath.Length; i++)
                {
                    p.pPath[i] = pPath[i]?.Clone();
                }
            }
            p.nPath = nPath;
            p.nAlloc = nAlloc;
            return p;
        }
    }
    #endregion

    #region Region
    public class UDRegion
    {
        /// <summary>
        /// Clone calls OutsidePath.Clone with no null check, so OutsidePath must be non-null when a
        /// region is cloned.
        /// </summary>
        public UDPath OutsidePath = new UDPath();
        public UDPaths InsidePaths;
        public int id;

        internal UDRegion Clone()
        {
            return new UDRegion()
            {
                OutsidePath = OutsidePath.Clone(),
                InsidePaths = InsidePaths.Clone(),
                id = id
            };
        }
    }

    public class UDRegions
    {
        public UDRegion[] pRegion;
        public int nRegion;
        public int nAlloc;
        public int id;

        internal UDRegions Clone()
        {
            UDRegions r = new UDRegions();
            if (pRegion!=null)
            {
                r.pRegion = new UDRegion[pRegion.Length];
                for (int i=0;i<pRegion.Length;i++)
                {
                    r.pRegion[i] = pRegion[i]?.Clone();
                }
            }
            r.nRegion = nRegion;
            r.nAlloc = nAlloc;
            r.id = id;
            return r;
        }
    }

    public class UDRegionsSet
    {
        public UDRegions[] pRegions;
        public int nRegions;
        public int nAlloc;

        internal UDRegionsSet Clone()
        {
            UDRegionsSet rs = new UDRegionsSet();
            if (pRegions!=null)
            {
                rs.pRegions = new UDRegions[pRegions.Length];
                // Unlike the other Clone methods, this copies only references. The new array
                // points to the same UDRegions objects, so changes inside a region show through
                // both the copy and the original.
                Array.Copy(pRegions, rs.pRegions, pRegions.Length);
            }

            rs.nRegions = nRegions;
            rs.nAlloc = nAlloc;
            return rs;
        }
    }
    #endregion

    #region Polygon
    /// <summary>
    /// Holds one cubic segment as a start point, two control points and an end point, plus integer
    /// properties and ids.
    /// </summary>
    public class UDLine
    {
        public geoFPoint sp;
        public geoFPoint c1p;  /* first control point */
        public geoFPoint c2p;  /* second control point */
        public geoFPoint ep;
        public int lp;	 /* line property */
        public int sid;  /* start segment id */
        public int eid;  /* end segment id */

        internal UDLine Clone()
        {
            return new UDLine()
            {
                sp = sp.Clone(),
                c1p = c1p.Clone(),
                c2p = c2p.Clone(),
                ep = ep.Clone(),
                lp = lp,
                sid = sid,
                eid = eid
            };
        }
    }

    /// <summary>
    /// Neither UDPolygon nor UDPathList defines a Clone method, so copies of them share their
    /// arrays.
    /// </summary>
    public class UDPolygon
    {
        public UDLine[] pLine;
        public int nLine;
        public int nAlloc;
    }

    public class UDPathList
    {
        public UDPath[] pPath;
        public int nPath;
        public int nAlloc;
    }
    #endregion
}
