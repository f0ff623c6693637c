using static ScanCanvas.Figure.LineProperty;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// ILineAttributeService Interface
    /// </summary>
    public interface ILineAttributeService
    {
        /// <summary>
        /// GetDisplayName
        /// </summary>
        /// <param name="type">CutDrawType</param>
        string GetDisplayName(CutDrawType type);

        /// <summary>
        /// Image for a cut/draw type, paired with GetDisplayName.
        /// </summary>
        string GetImagePath(CutDrawType type);
    }
}
