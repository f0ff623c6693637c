using ScanCanvas;
using ScanCanvas.InputDevices;

namespace RenveLor.Core.Services
{
    public interface ICanvasAreaService
    {
        /// <summary>
        /// Maps a mat type to the name of its image resource.
        /// </summary>
        string GetCanvasMatImageName(CanvasMatType type);

        /// <summary>
        /// Get Modifier Key Combination For Copy
        /// </summary>
        /// <returns>
        /// Command+c on Mac, or Ctrl+c on Windows
        /// </returns>
        ModifierKeyCombination GetModifierKeyCombination();
    }
}
