/*
 * Serves as the base for drawable items built from SVG. Each item carries resolved stroke and fill
 * colors, a dash flag, visibility, and the stone size, piercing, cut/draw type,
 * position-adjustment and line-type values. It is built either from explicit values or from an
 * SvgElementProperty. In the second case the nested SvgElementPropertyValue.Parse turns the
 * inherited strings into colors and flags, and the constructor converts the rest. Subclasses
 * supply RemoveBlank, and Ungroup by default returns the item alone.
 */
using System;
using ScanCanvas.Structures;
using ScanCanvas.Misc;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.Color;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.Pathing;

namespace ScanCanvas.Figure.Svg.PathData
{
    /// <summary>
    /// SvgPathデータの抽象基底クラス
    /// </summary>
     public abstract class AbstractSvgPathData : ISvgPathData
    {
        /// <summary>
        /// Starts at the pen thickness from FreeFormCommonSetting. Only the explicit-value
        /// constructor overwrites it, so items built from an SvgElementProperty keep the setting
        /// and the element's stroke-width is not read here.
        /// </summary>
        public int StrokeThickness { get; } = FreeFormCommonSetting.Instance.Pen.StrokeThickness;

        public long StrokeColor { get; }

        public long FillColor { get; }

        public string StoneSize { get; }

        /**
         * スキャンで使用
         */
        public string Piercing { get; }

        public LineProperty.CutDrawType CutDrawType { get; }

        /**
         * スキャンで使用
         */
        public bool NeedAdjustPosition { get; }

        public LineProperty.LineType? LineType { get; }

        public bool StrokeDasharray { get; }

        /// <summary>
        /// fill=noneの場合はfalse
        /// </summary>
        public bool Visible { get; }

        #region 変換

        /// <summary>
        /// パラメータを指定するコンストラクタ
        /// </summary>
        /// <param name="strokeThickness"></param>
        /// <param name="strokeColor"></param>
        /// <param name="fillColor"></param>
        /// <param name="strokeDasharray"></param>
        /// <param name="ss"></param>
        /// <param name="piercing"></param>
        /// <param name="cutDrawType"></param>
        /// <param name="needAdjustPosition"></param>
        /// <param name="lineType"></param>
        /// <param name="visible"></param>
        public AbstractSvgPathData(int strokeThickness, long strokeColor, long fillColor, bool strokeDasharray = false, string ss = "", string piercing = "", LineProperty.CutDrawType cutDrawType = LineProperty.CutDrawType.Cut, bool needAdjustPosition = false, LineProperty.LineType? lineType = null, bool visible = true)
        {
            this.StrokeThickness = strokeThickness;
            this.StrokeColor = strokeColor;
            this.FillColor = fillColor;
            this.StrokeDasharray = strokeDasharray;
            this.StoneSize = ss;
            this.Piercing = piercing;
            this.CutDrawType = cutDrawType;
            this.NeedAdjustPosition = needAdjustPosition;
            this.LineType = lineType;
            this.Visible = visible;
        }

        /// <summary>
        /// SVGの要素情報を指定するコンストラクタ
        /// </summary>
        /// <param name="el"></param>
        public AbstractSvgPathData(SvgElementProperty el)
        {
            // Colors, the dash flag and visibility come from the parsed value; the other three
            // fields are converted below.
            SvgElementPropertyValue property = SvgElementPropertyValue.Parse(el);
            this.StrokeColor = property.StrokeColor;
            this.FillColor = property.FillColor;
            this.StrokeDasharray = property.StrokeDasharray;
            this.StoneSize = property.StoneSize;
            this.Piercing = property.Piercing;
            this.Visible = property.Visible;

            this.CutDrawType = ConvertCutDrawType(el.CutDrawType);
            bool needAdjustPosition = false;
            // bool.TryParse accepts "true" or "false" in any case; null or any other text leaves
            // the flag false.
            bool.TryParse(el.NeedAdjustPosition, out needAdjustPosition);
            this.NeedAdjustPosition = needAdjustPosition;

            //LineType変換
            LineProperty.LineType lineTypeTmp;
            LineProperty.LineType? lineType = null;
            // This overload matches enum member names case-sensitively and also accepts numeric
            // strings; anything else leaves LineType null.
            if (Enum.TryParse(el.LineType, out lineTypeTmp))
            {
                lineType = lineTypeTmp;
            }
            this.LineType = lineType;
        }

        /// <summary>
        /// SVGから移植
        /// </summary>
        /// <param name="cutDrawTypeString"></param>
        /// <returns></returns>
        private LineProperty.CutDrawType ConvertCutDrawType(string cutDrawTypeString)
        {
            // Only the strings "2" and "6" select Draw; null, empty and every other value give
            // Cut.
            if (cutDrawTypeString == "2" || cutDrawTypeString == "6") { return LineProperty.CutDrawType.Draw; }
            return LineProperty.CutDrawType.Cut;
        }

        #endregion 変換

        #region IUngroupable

        /// <summary>
        /// SvgPathDataGroupの場合は再起的に展開して返す
        /// </summary>
        /// <returns></returns>
        public virtual ISvgPathData[] Ungroup()
        {
            // A single item ungroups to an array that holds only itself.
            return new ISvgPathData[] { this };
        }

        /// <summary>
        /// この要素に位置対象なパスがなければ空の配列を戻す
        /// グループの場合は再帰的に探索する
        /// </summary>
        /// <returns></returns>
        public abstract ISvgPathData[] RemoveBlank();

        #endregion IUngroupable

        /// <summary>
        /// Holds the typed results of converting the string properties, limited to the fields that
        /// need color or flag conversion.
        /// </summary>
        public class SvgElementPropertyValue
        {
            public int StrokeThickness { get; } = FreeFormCommonSetting.Instance.Pen.StrokeThickness;

            public long StrokeColor { get; }

            public long FillColor { get; }

            public string StoneSize { get; }

            /**
             * スキャンで使用
             */
            public string Piercing { get; }

            public bool StrokeDasharray { get; }

            /// <summary>
            /// fill=noneの場合はfalse
            /// </summary>
            public bool Visible { get; }

            public SvgElementPropertyValue(long strokeColor, long fillColor, bool strokeDasharray, string stoneSize, string piercing, bool visible)
            {
                this.StrokeColor = strokeColor;
                this.FillColor = fillColor;
                this.StrokeDasharray = strokeDasharray;
                this.StoneSize = stoneSize;
                this.Piercing = piercing;
                this.Visible = visible;
            }

            public static SvgElementPropertyValue Parse(SvgElementProperty el)
            {
                // An unset stroke becomes "black" when Piercing is exactly "true" and "none"
                // otherwise, and "none" converts to 0. An unset fill becomes "black". Visibility
                // is lost only when Display is "none", so a null Display counts as visible.
                string strokeColorString = string.IsNullOrEmpty(el.Stroke) ? (el.Piercing == "true" ? "black" : "none") : el.Stroke;
                string fillColorString = string.IsNullOrEmpty(el.Fill) ? "black" : el.Fill;
                bool visible = el.Display != "none";
                return new SvgElementPropertyValue(StringTolColor(strokeColorString, 0xFF000000), StringTolColor(fillColorString, 0xFFFFFFFF), StringToStrokeDasharray(el.StrokeDasharray), el.StoneSize, el.Piercing, visible);
            }

            /// <summary>
            /// Splits on commas and spaces and reports a dash pattern unless the list is empty or
            /// is the single value "0"; "5,3" and "5" both give true, and "0" gives false.
            /// </summary>
            public static bool StringToStrokeDasharray(string strokeDasharray)
            {
                if (string.IsNullOrEmpty(strokeDasharray)) { return false; }
                string[] data = strokeDasharray.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries); // カンマやスペースで分割する

                if (data.Length == 0) { return false; }
                if (data.Length == 1 && data[0].Trim() == "0") { return false; }

                //要素数2以上ならtrueを返す
                return true;
            }

            /// <summary>
            /// Tries an rgb() function first; if that does not parse, the same string goes on to
            /// the name handling. Empty, "none" and "transparent" in any case give 0, and other
            /// strings go to ColorTranslator.FromHtml with the supplied fallback. The cast through
            /// uint keeps the widened long non-negative. The value must be non-null, which Parse
            /// guarantees by substituting names for empty input.
            /// </summary>
            public static long StringTolColor(string value, long defaultColor)
            {
                if (Rgb.IsFunction(value))
                {
                    long rgbValue = 0;
                    if (Rgb.Parse(value, ref rgbValue)) { return rgbValue; }
                }
                var colorName = value.ToLower();
                if (string.IsNullOrEmpty(colorName) || colorName == "none" || colorName == "transparent") // 色の名前に無い場合
                {
                    return 0;    // 透明色を返す
                }
                return (uint)ColorTranslator.FromHtml(value, defaultColor, true).ToArgb();
            }
        }
    }
}
