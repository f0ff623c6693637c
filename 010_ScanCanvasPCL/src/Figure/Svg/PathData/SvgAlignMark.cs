/*
 * Builds an alignment mark from the polygon children of an XML element by reading each polygon's
 * points attribute as alternating x and y values. Each pair is moved by the supplied transform
 * matrix and then converted from pixels with UnitConverter.PixelToSC. Points from every polygon go
 * into one list. Parse keeps the mark only when that list holds exactly four points, and the edge
 * properties derive the bounding box from the points. Clone passes the same list to the new mark,
 * so both marks share their points.
 */
using MathNet.Spatial.Euclidean;
using ScanCanvas.Figure.Svg.BasicShapes;
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure.Svg.Transforms;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Geometry;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.PathData
{
    /// <summary>
    /// Scan指定のアライメントマークのポリゴンを解釈するデータ
    /// </summary>
    public sealed class SvgAlignMark : SvgVisualElement, ISvgPathData
    {
        public const string Name = "ScanNCut Link R1_R4";

        /// <summary>
        /// 4点の座標
        /// </summary>
        public IList<Point2D> Points;

        public SvgAlignMark(IList<Point2D> points)
            : base(new SvgElementProperty(), new SvgTransformCollection())
        {
            Points = points;
        }

        /// <summary>
        /// 正しいデータかチェックして、返却
        /// </summary>
        /// <returns></returns>
        public override ISvgPathData Parse()
        {
            // Points from several polygons add up. Two four-point polygons give eight points and
            // return null, while one polygon with eight numbers gives four points and returns the
            // mark.
            return Points.Count == 4 ? this : null;
        }

        /// <summary>
        /// 左端
        /// </summary>
        public double X1
        {
            get
            {
                // Recomputed on each read with no caching; LINQ Min throws on an empty list.
                return Points.Select(p => p.X).Min();
            }
        }

        /// <summary>
        /// 右端
        /// </summary>
        public double X2
        {
            get
            {
                return Points.Select(p => p.X).Max();
            }
        }

        /// <summary>
        /// 上端
        /// </summary>
        public double Y1
        {
            get
            {
                return Points.Select(p => p.Y).Min();
            }
        }

        /// <summary>
        /// 下端
        /// </summary>
        public double Y2
        {
            get
            {
                return Points.Select(p => p.Y).Max();
            }
        }

        /// <summary>
        /// 自身のクローンを返す
        /// </summary>
        /// <returns></returns>
        public override SvgVisualElement Clone()
        {
            return new SvgAlignMark(Points);
        }

        /// <summary>
        /// XMLの要素の解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static SvgAlignMark ParseElement(XElement element, SvgTransformCollection transforms)
        {
            var list = new List<Point2D>();
            foreach (var e in element.Elements())
            {
                if (e.Name.LocalName == "polygon")
                {
                    var points = SvgUnitCollectionConverter.ConvertFrom(e.Attribute("points").Value).Select(p => p.Value).ToList();
                    // Even indices are x and odd indices are y. Zip stops at the shorter side, so
                    // "10 20 30 40 50" yields (10,20) and (30,40) and drops 50.
                    list.AddRange(points.Where((p, i) => i % 2 == 0).Zip(points.Where((p, i) => i % 2 == 1), (x, y) =>
                        {
                            // The transform is applied in pixel space, before the unit conversion.
                            return UnitConverter.PixelToSC(new Point2D(x, y).TransformBy(transforms.Matrix));
                        }));
                }
            }

            return new SvgAlignMark(list);
        }

        /// <summary>
        /// Returns the mark itself as the only element, with nothing removed.
        /// </summary>
        public ISvgPathData[] RemoveBlank()
        {
            return new ISvgPathData[] { this };
        }

        public ISvgPathData[] Ungroup()
        {
            return new ISvgPathData[] { this };
        }
    }
}
