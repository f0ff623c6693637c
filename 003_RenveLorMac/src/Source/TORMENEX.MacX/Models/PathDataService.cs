/*
 * Turns a free-form shape into a DrawingPath that carries the shape's original fill and stroke
 * colours as strings, its geometry as an AppKit bezier path and a fixed thumbnail stroke width.
 */
using RenveLor.Core.Services;
using TORMENEX.Core.Model;
using ScanCanvas;
using AppKit;
using ScanCanvas.Misc;

namespace RenveLor.Mac.Services
{
    public class PathDataService : IPathDataService
    {
        private const double ThumbnailStrokeWidth = 0.5;
        public DrawingPath GetPathData(IFreeForm freeform)
        {
            var fillColorString = Color.FromInt(freeform.OriginalFillColor).ToString();

            var strokeColorString = Color.FromInt(freeform.OriginalStrokeColor).ToString();

            // サムネイルを書かないと線が出ないので、ここでは0.5にして表示する様にする
            var nativePath = (NSBezierPath)freeform.GetPathData().ToNativePathGeometry();

            // The shape's own stroke width is not used; every result gets 0.5.
            return new DrawingPath(fillColorString, strokeColorString, ThumbnailStrokeWidth, nativePath);
        }

        public PathDataService()
        {
        }
    }
}
