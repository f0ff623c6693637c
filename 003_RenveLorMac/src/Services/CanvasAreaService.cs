/*
 * Both methods are stateless lookups; each call to GetModifierKeyCombination builds a new
 * ModifierKeyCombination.
 */
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.InputDevices;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// マットの画像名とコピーの修飾キー（Mac: Command）。Windows 版 (RenveLor.Wpf.Services.CanvasAreaService) と同じ区分け
    /// </summary>
    public class CanvasAreaService : ICanvasAreaService
    {
        public string GetCanvasMatImageName(CanvasMatType type)
        {
            switch (type)
            {
                case CanvasMatType.ScanNCutDL6:
                case CanvasMatType.Mat2_1220_610:
                case CanvasMatType.Mat2_1220_1200:
                case CanvasMatType.Mat2_610_1200:
                    return "Mat2";
                case CanvasMatType.MatW24:
                case CanvasMatType.Mat_W24:
                case CanvasMatType.Mat_W24_2:
                case CanvasMatType.Mat_W24_3:
                case CanvasMatType.Mat_W24_4:
                    return "Mat_24";
                // Any mat type not listed above, including types added to the enum later, uses the
                // Mat_12 image.
                default:
                    return "Mat_12";
            }
        }

        public ModifierKeyCombination GetModifierKeyCombination()
        {
            // Of the four flags, only the fourth is set.
            return new ModifierKeyCombination(false, false, false, true);
        }
    }
}
