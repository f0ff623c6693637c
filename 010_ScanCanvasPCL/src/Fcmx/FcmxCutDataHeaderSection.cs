/*
 * Converts the cut-data header between the Fcmxcore message and a read-only holder. ToXml fills
 * the message from a mat type and the canvas size in SC units. FromXml reads a message back into
 * an instance, and it is the only way to create one because the constructor is private.
 */
using Fcmxcore;

using ScanCanvas.Canvas;

namespace ScanCanvas.Fcmx
{
    public class FcmxCutDataHeaderSection
    {
        public CanvasMatType CanvasMatType { get; }
        public double CuttingAreaWidth { get; }
        public double CuttingAreaHeight { get; }

        private FcmxCutDataHeaderSection(CanvasMatType canvasMatType, double cuttingAreaWidth, double cuttingAreaHeight)
        {
            CanvasMatType = canvasMatType;
            CuttingAreaWidth = cuttingAreaWidth;
            CuttingAreaHeight = cuttingAreaHeight;
        }

        /// <summary>
        /// キャンバスの種類と作業領域(SC単位)
        /// </summary>
        public static CutDataHeaderSection ToXml(CanvasMatType canvasMatType, CanvasSizeInfo sizeInfo)
        {
            var size = sizeInfo.SizeSC;
            return new CutDataHeaderSection()
            {
                CuttingMatId = (int)canvasMatType,
                CuttingAreaWidth = size.W,
                CuttingAreaHeight = size.H,
            };
        }

        /// <summary>
        /// The stored integer id is cast straight back to CanvasMatType, which mirrors the (int)
        /// cast in ToXml; width and height are copied unchanged.
        /// </summary>
        public static FcmxCutDataHeaderSection FromXml(CutDataHeaderSection cutDataHeader)
        {
            return new FcmxCutDataHeaderSection(
                (CanvasMatType)cutDataHeader.CuttingMatId,
                cutDataHeader.CuttingAreaWidth,
                cutDataHeader.CuttingAreaHeight);
        }
    }
}
