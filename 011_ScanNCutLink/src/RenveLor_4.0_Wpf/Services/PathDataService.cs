/*
 * Turns a free-form figure into a DrawingPath for thumbnails. Fill and stroke colors, stored as
 * packed ARGB numbers, become hex strings, and the path data is converted by
 * Util.ToNativePathGeometry. A fixed stroke width is used.
 */
using TORMENEX.Core.Model;
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.Figure;

namespace RenveLor.Wpf.Services
{
    public class PathDataService : IPathDataService
    {
        /// <summary>フリーハンド工程 ストロークの太さ</summary>
        private const double ThumbnailStrokeWidth = 0.40;

        public DrawingPath GetPathData(IFreeForm freeform)
        {
            var fillColor = convertARGB(freeform.OriginalFillColor);
            var strokeColor = convertARGB(freeform.OriginalStrokeColor);
            var streamGeometry = Util.ToNativePathGeometry(freeform.GetPathData());
            return new DrawingPath(fillColor, strokeColor, ThumbnailStrokeWidth, streamGeometry);
        }

        /// <summary>
        /// Splits the low 32 bits into bytes and writes them in lower-case hex. For example,
        /// 0xFF336699 gives a=ff, r=33, g=66, b=99, which becomes "#ff336699". Bits above bit 31
        /// are ignored.
        /// </summary>
        private string convertARGB(long val)
        {
            var a = (byte)((val & 0xFF000000) >> 24);
            var r = (byte)((val & 0x00FF0000) >> 16);
            var g = (byte)((val & 0x0000FF00) >> 8);
            var b = (byte)((val & 0x000000FF));
            return string.Format("#{0}{1}{2}{3}",
                a.ToString("x2"), r.ToString("x2"), g.ToString("x2"), b.ToString("x2"));
        }
    }
}
