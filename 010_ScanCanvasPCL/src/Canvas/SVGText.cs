using ScanCanvas.Figure;
using ScanCanvas.Structures;
using ScanCanvas.Text;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// テキスト情報構造体
    /// </summary>
    public struct SVGText
    {
        //----- フィールド -----
        /// <summary>
        /// グリフコレクション
        /// </summary>
        public GlyphCollection Glyphs;
        /// <summary>
        /// 描画開始点
        /// </summary>
        public DoublePoint Origin;
        /// <summary>
        /// フォント名
        /// </summary>
        public string FontName;

        //----- メソッド -----
        /// <summary>
        /// フォームを取得する
        /// </summary>
        /// <param name="excludeOverlap"></param>
        /// <returns></returns>
        public PathSegmentCollections GetFigure(bool excludeOverlap = false)
        {
            // A default-initialized struct leaves Glyphs null, so callers must handle a null
            // result. Otherwise the glyphs are positioned from Origin with top alignment, and
            // excludeOverlap is passed through.
            return Glyphs != null ? Glyphs.AdjustGeometryPosition(Origin.X, Origin.Y, excludeOverlap, GeometryPosition.Top) : null;
        }
    }
}
