/*
 * Creates figures by type: a path element, or an image element from a base64 string. Both receive
 * the manager given to SetManager; any other type returns null.
 */
using ScanCanvas;
using ScanCanvas.SCUIElements;

namespace ScanCanvas.Figure
{
    public class FigureBuilder : IFigureBuilder
    {
        private IManager manager;
        public FigureBuilder()
        {
        }

        /// <summary>
        /// Build passes along whatever this field holds, which is null until SetManager is called.
        /// </summary>
        public void SetManager(IManager manager)
        {
            this.manager = manager;
        }

        public IFigure Build(FigureType figType, string base64Image = "")
        {
            switch (figType)
            {
                case FigureType.Path:
                    return new PathElement(manager);

                case FigureType.Image:
                    return new ImageElement(manager, base64Image);

                default:
                    return null;
            }
        }
    }
}
