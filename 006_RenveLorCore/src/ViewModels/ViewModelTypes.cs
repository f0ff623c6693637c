/*
 * Enums for flip direction, pathfinder operations and image-trace source, plus an interface whose
 * two handlers receive key-down and key-up events from a view.
 */
using ScanCanvas.Structures;

namespace RenveLor.Core.ViewModels
{
    public enum FlipDirection
    {
        Horizontal,
        Vertical,

        Fd_Horizontal = Horizontal,
    }

    public enum PathfinderKind
    {
        Weld,
        Subtract,
        Divide,
        OverlapRemove,
        Crop,

        /// <summary>
        /// Aliases: Union equals Weld, Substract and Subtruct equal Subtract, and Remove and Delete
        /// equal OverlapRemove.
        /// </summary>
        Union = Weld,
        Substract = Subtract,
        Subtruct = Subtract,
        Remove = OverlapRemove,
        Delete = OverlapRemove,
    }

    public enum ImageTraceSourceDataType
    {
        LOCAL_FILE,
        SCANNED_DATA,
        IMAGE_DATA,
    }

    /// <summary>
    /// キー入力を受け取るViewModel
    /// </summary>
    public interface IKeyCapturableViewModel
    {
        void ViewPreviewKeyDownHandler(object sender, SCKeyEventArgs e);

        void ViewPreviewKeyUpHandler(object sender, SCKeyEventArgs e);
    }
}
