// Stands in for the outside DXFImport library (DXF reader): the entities it reads (group code/value pairs into fields).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DXFImport
{
    public abstract class DXFEntity
    {
        internal virtual void ReadProperty(int code, string value)
        {
        }

        internal static float ToFloat(string value)
        {
            return (float)double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        internal static void ReadPoint(ref SFPoint p, int code, string value, int xCode)
        {
            if (code == xCode) { p.X = ToFloat(value); }
            else if (code == xCode + 10) { p.Y = ToFloat(value); }
            else if (code == xCode + 20) { p.Z = ToFloat(value); }
        }
    }

    public class DXFLine : DXFEntity
    {
        public SFPoint Point1;
        public SFPoint Point2;

        internal override void ReadProperty(int code, string value)
        {
            ReadPoint(ref Point1, code, value, 10);
            ReadPoint(ref Point2, code, value, 11);
        }
    }

    public class DXFCircle : DXFEntity
    {
        public SFPoint Point1;
        public float Radius;

        internal override void ReadProperty(int code, string value)
        {
            ReadPoint(ref Point1, code, value, 10);
            if (code == 40) { Radius = ToFloat(value); }
        }
    }

    public class DXFArc : DXFCircle
    {
        /// <summary>degrees, counter-clockwise from StartAngle to EndAngle</summary>
        public float StartAngle;
        public float EndAngle;

        internal override void ReadProperty(int code, string value)
        {
            base.ReadProperty(code, value);
            if (code == 50) { StartAngle = ToFloat(value); }
            else if (code == 51) { EndAngle = ToFloat(value); }
        }
    }

    public class DXFEllipse : DXFEntity
    {
        public SFPoint Point1;
        /// <summary>end of the major axis, relative to Point1</summary>
        public SFPoint MajorAxis;
        public float Ratio = 1;
        /// <summary>radians</summary>
        public float StartParam;
        public float EndParam = (float)(2 * Math.PI);

        internal override void ReadProperty(int code, string value)
        {
            ReadPoint(ref Point1, code, value, 10);
            ReadPoint(ref MajorAxis, code, value, 11);
            if (code == 40) { Ratio = ToFloat(value); }
            else if (code == 41) { StartParam = ToFloat(value); }
            else if (code == 42) { EndParam = ToFloat(value); }
        }
    }

    public class DXFVertex : DXFEntity
    {
        public SFPoint Point1;
        /// <summary>tan(1/4 of the arc's angle) to the next vertex; positive: counter-clockwise</summary>
        public float Bulge;
        internal int Flags;

        internal override void ReadProperty(int code, string value)
        {
            ReadPoint(ref Point1, code, value, 10);
            if (code == 42) { Bulge = ToFloat(value); }
            else if (code == 70) { Flags = int.Parse(value, CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>POLYLINE (its VERTEX entities follow it)</summary>
    public class DXFPolyline : DXFEntity
    {
        public List<DXFVertex> Vertexes = new List<DXFVertex>();
        public bool Closed;

        internal override void ReadProperty(int code, string value)
        {
            if (code == 70) { Closed = (int.Parse(value, CultureInfo.InvariantCulture) & 1) != 0; }
        }
    }

    /// <summary>LWPOLYLINE (vertices inline)</summary>
    public class DXFLWPolyline : DXFPolyline
    {
        internal override void ReadProperty(int code, string value)
        {
            base.ReadProperty(code, value);
            if (code == 10) { Vertexes.Add(new DXFVertex()); }
            if (Vertexes.Count > 0 && (code == 10 || code == 20 || code == 42))
            {
                Vertexes[Vertexes.Count - 1].ReadProperty(code, value);
            }
        }
    }

    public class DXFSpline : DXFEntity
    {
        public int Degree;
        public bool Closed;
        public List<float> Knots = new List<float>();
        public List<SFPoint> ControlPoints = new List<SFPoint>();

        internal override void ReadProperty(int code, string value)
        {
            if (code == 70) { Closed = (int.Parse(value, CultureInfo.InvariantCulture) & 1) != 0; }
            else if (code == 71) { Degree = int.Parse(value, CultureInfo.InvariantCulture); }
            else if (code == 40) { Knots.Add(ToFloat(value)); }
            else if (code == 10) { ControlPoints.Add(new SFPoint(ToFloat(value), 0, 0)); }
            else if (code == 20 && ControlPoints.Count > 0)
            {
                SFPoint p = ControlPoints[ControlPoints.Count - 1];
                p.Y = ToFloat(value);
                ControlPoints[ControlPoints.Count - 1] = p;
            }
        }

        /// <summary>
        /// The control points of the same curve as Bezier pieces of <see cref="Degree"/> (start, then Degree points a piece),
        /// by knot insertion; null when the knots do not fit the control points.
        /// </summary>
        public List<SFPoint> GetBezierPoints()
        {
            int d = Degree;
            var u = new List<double>();
            Knots.ForEach(k => u.Add(k));
            var p = new List<SFPoint>(ControlPoints);
            if (d < 1 || u.Count != p.Count + d + 1)
            {
                return null;
            }

            int i = d + 1;
            while (i < u.Count - d - 1)
            {
                double t = u[i];
                int m = 0;
                while (i + m < u.Count && u[i + m] == t) { m++; }
                for (int j = m; j < d; j++)
                {
                    InsertKnot(u, p, d, t);
                }
                i += Math.Max(m, d);
            }
            return p;
        }

        private static void InsertKnot(List<double> u, List<SFPoint> p, int d, double t)
        {
            int k = u.FindLastIndex(x => x <= t);
            var q = new List<SFPoint>();
            for (int i = 0; i <= p.Count; i++)
            {
                if (i <= k - d) { q.Add(p[i]); }
                else if (i > k) { q.Add(p[i - 1]); }
                else
                {
                    double a = (t - u[i]) / (u[i + d] - u[i]);
                    q.Add(new SFPoint((float)((1 - a) * p[i - 1].X + a * p[i].X), (float)((1 - a) * p[i - 1].Y + a * p[i].Y), 0));
                }
            }
            u.Insert(k + 1, t);
            p.Clear();
            p.AddRange(q);
        }
    }

    public class DXFBlock : DXFEntity
    {
        public string Name = "";
        public SFPoint BasePoint;
        public List<DXFEntity> Entities = new List<DXFEntity>();

        internal override void ReadProperty(int code, string value)
        {
            ReadPoint(ref BasePoint, code, value, 10);
            if (code == 2) { Name = value; }
        }
    }

    public class DXFInsert : DXFEntity
    {
        internal string BlockName = "";
        public DXFBlock Block;
        public SFPoint Point1;
        public SFPoint Scale = new SFPoint(1, 1, 1);
        /// <summary>degrees</summary>
        public float Angle;

        /// <summary>block coordinates to the coordinates the INSERT stands in.</summary>
        public DXFMatrix Matrix
        {
            get
            {
                double a = Angle * Math.PI / 180;
                double cos = Math.Cos(a), sin = Math.Sin(a);
                var m = new DXFMatrix(Scale.X * cos, Scale.X * sin, -Scale.Y * sin, Scale.Y * cos, 0, 0);
                m.OffsetX = Point1.X - (Block.BasePoint.X * m.M11 + Block.BasePoint.Y * m.M21);
                m.OffsetY = Point1.Y - (Block.BasePoint.X * m.M12 + Block.BasePoint.Y * m.M22);
                return m;
            }
        }

        internal override void ReadProperty(int code, string value)
        {
            ReadPoint(ref Point1, code, value, 10);
            if (code == 2) { BlockName = value; }
            else if (code == 41) { Scale.X = ToFloat(value); }
            else if (code == 42) { Scale.Y = ToFloat(value); }
            else if (code == 50) { Angle = ToFloat(value); }
        }
    }
}
