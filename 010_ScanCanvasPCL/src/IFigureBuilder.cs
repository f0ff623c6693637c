/*
 * Builds an IFigure from a FigureType and an optional base64Image string.
 */
namespace ScanCanvas
{
    public interface IFigureBuilder
    {
        void SetManager(IManager manager);
        IFigure Build(FigureType figType, string base64Image = "");
    }
}
