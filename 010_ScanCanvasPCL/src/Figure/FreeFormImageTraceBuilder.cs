/*
 * Converts a list of SVG path elements into FreeForm objects, one per element and in the same
 * order. Each element's path data goes to FreeFormBuilder.BuildFromSvgPathData with fixed fill and
 * stroke colours and the DEFAULT_LINE_THICKNESS stroke width, and the built object then gets a
 * plain line type and the Cut drawing mode.
 */
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Misc;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// FreeFormイメージトレースを構築する
    /// </summary>
    public class FreeFormImageTraceBuilder
    {
        /// <summary>ScanCanvasマネージャ</summary>
        private IManager manager;
        private const int DEFAULT_LINE_THICKNESS = 35;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        public FreeFormImageTraceBuilder(IManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// SVGパス要素からFreeFormを構築する
        /// </summary>
        public List<IFreeForm> ImageTraceBuild(IManager manager, System.Collections.Generic.List<SVGPathAttr> elems)
        {
            FreeFormImageTraceParams ImageTraceParam = new FreeFormImageTraceParams();
            // An empty list yields an empty list, and each FreeForm is built on its own, so no
            // state passes from one element to the next.
            return elems.Select(elem => CreateFreeForm(manager, elem.d, ImageTraceParam)).ToList();
        }

        private static IFreeForm CreateFreeForm(IManager manager, string d, FreeFormImageTraceParams ImageTraceParams)
        {
            var fillColor = ColorTranslator.FromHtml("#00000000").ToArgb();
            var strokeColor = ColorTranslator.FromHtml("#000000").ToArgb();
            var strokeThickness = DEFAULT_LINE_THICKNESS;
            var line = LineProperty.LineType.Line;
            var cutDraw = LineProperty.CutDrawType.Cut;

            // Line type and cut/draw mode are assigned on the built object, since this call passes
            // only the colours and the thickness.
            var ff = FreeFormBuilder.BuildFromSvgPathData(manager, d, fillColor, strokeColor, strokeThickness);
            ff.LineProp.Line = line;
            ff.LineProp.CutDraw = cutDraw;
            return ff;
        }
    }
}
