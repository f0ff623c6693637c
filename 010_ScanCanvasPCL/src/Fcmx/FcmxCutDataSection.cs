/*
 * Moves cut data between the file model and the editor manager. Saving builds a header from the
 * canvas type and its current size info, plus a layer section. Loading rebuilds the layers first.
 * It then reads the header's cutting-area size, converts it to a canvas size for the mat type, and
 * applies it through SetCanvasType in Unit.sc. Legacy FCM cut data goes through FromFcm, which
 * only rebuilds layers from the piece table.
 */
using Fcmxcore;

using ScanCanvas.Canvas;
using ScanCanvas.Fcm;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Fcmx
{
    public class FcmxCutDataSection
    {
        public static CutDataSection ToXml(IManager manager)
        {
            return new CutDataSection()
            {
                CutDataHeaderSection =
                    FcmxCutDataHeaderSection.ToXml(
                        manager.CanvasManager.Type,
                        manager.CanvasManager.CanvasBack.CurrentSizeInfo),
                LayerSection = FcmxLayerSection.ToXml(manager),
            };
        }

        public static void FromXml(IManager manager, FcmxFile fcmxFile, CutDataSection cutData)
        {
            // Layers are restored before the canvas type and size are taken from the header and
            // applied.
            FcmxLayerSection.FromXml(manager, fcmxFile, cutData.LayerSection);

            var cutDataHeaderSection = FcmxCutDataHeaderSection.FromXml(cutData.CutDataHeaderSection);
            var width = cutDataHeaderSection.CuttingAreaWidth;
            var height = cutDataHeaderSection.CuttingAreaHeight;

            // RollFeederP converts only the height, RollFeederL only the width, and Free converts
            // both; any other mat type passes the cutting-area values through unchanged.
            if (cutDataHeaderSection.CanvasMatType == CanvasMatType.RollFeederP)
            {
                height = CanvasSizeInfo.ConvertRollFeederCutAreaToCanvasArea(height);
            }
            else if (cutDataHeaderSection.CanvasMatType == CanvasMatType.RollFeederL)
            {
                width = CanvasSizeInfo.ConvertRollFeederCutAreaToCanvasArea(width);
            }
            else if (cutDataHeaderSection.CanvasMatType == CanvasMatType.Free)
            {
                width = CanvasSizeInfo.ConvertFreeCutAreaToCanvasArea(width);
                height = CanvasSizeInfo.ConvertFreeCutAreaToCanvasArea(height);
            }

            manager.SetCanvasType(cutDataHeaderSection.CanvasMatType, width, height, Unit.sc);
        }

        /// <summary>
        /// No canvas size is set on this path. isRollFeeder is passed to the layer conversion as it
        /// is.
        /// </summary>
        public static void FromFcm(IManager manager, FcmxFile fcmxFile, FcmCutData cutData, bool isRollFeeder)
        {
            FcmxLayerSection.FromFcm(manager, fcmxFile, cutData.PieceTable, isRollFeeder);
        }
    }
}
