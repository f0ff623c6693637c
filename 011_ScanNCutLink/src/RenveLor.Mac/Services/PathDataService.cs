/*
 * Turns a figure into a drawable path for the canvas. It formats the figure's fill and stroke
 * colors as ARGB hex strings, converts its path data to a native geometry, and uses a fixed thin
 * stroke width.
 */
using AppKit;
using TORMENEX.Core.Model;
using RenveLor.Core.Services;
using CoreGraphics;
using Foundation;
using ScanCanvas;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac向けフィギュアの操作クラス
	/// </summary>
	public class PathDataService : IPathDataService
    {
        /// <summary>
        /// サムネイル表示する線幅[mm]
        /// </summary>
        private const double ThumbnailStrokeWidth = 0.5;

        /// <summary>
        /// フィギュア情報からCanvasにプロットする情報を生成
        /// </summary>
        /// <param name="freeform">フィギュア情報</param>
        /// <returns>CanvasのDrawablePath</returns>
        public DrawingPath GetPathData(IFreeForm freeform)
		{
			var fillColor=convertARGB(freeform.OriginalFillColor);
            var storokeColor=convertARGB(freeform.OriginalStrokeColor) ;
            var geometry=Util.ToNativePathGeometry(freeform.GetPathData());

            // The stroke width is always the fixed thumbnail value, whatever stroke width the
            // figure has.
            return new DrawingPath(fillColor,storokeColor,
                ThumbnailStrokeWidth,geometry);
		}

        /// <summary>
        /// ARGBの16進数表記に変換
        /// </summary>
        /// <param name="val">数値</param>
        /// <returns>16進数文字列</returns>
        private string convertARGB(long val) {
            //>>は右論理シフト、<<は左論理シフト
            //&は、論理積で指定した桁の計算を行う
            var alpha = (byte)((val & 0xff000000) >> 24);
            // Each mask isolates one byte before shifting it down; bits above the low 32 are
            // dropped by the masks. For example, 0x80FF8000 gives alpha 0x80, red 0xFF, green 0x80
            // and blue 0x00.
            var red = (byte)((val & 0x00ff0000) >> 16);
            var green = (byte)((val & 0x0000ff00) >> 8);
            var blue = (byte)((val & 0x000000ff) >> 0);
            // Lowercase two-digit hex per channel, so the example above becomes "#80ff8000".
            return string.Format("#{0}{1}{2}{3}",alpha.ToString("x2"), red.ToString("x2") , green.ToString("x2") , blue.ToString("x2"));
        }
    }
}
