/*
 * Collects operations handed to a native layer: converting points between canvas and screen, mouse
 * hit testing and capture, and a per-cell hit-test grid for a free form. It also covers string
 * file I/O, path figure mark creation, caller checks and XML reader settings.
 */
namespace ScanCanvas
{
    using ScanCanvas.Figure;
    using ScanCanvas.Structures;
    using System.Xml;

    public interface INativeOperator
    {
        DoublePoint CanvasToScreen(IManager manager, double x, double y);
        DoublePoint ScreenToCanvas(IManager manager, double x, double y);
        bool HitTestMouse(object target);
        /// <summary>
        /// CreateHitTestFlag returns a two-dimensional bool array built for the given cellSize.
        /// </summary>
        bool[,] CreateHitTestFlag(IFreeForm form, int cellSize);

        void SaveStringToFile(string filename, string body);
        string LoadStringFromFile(string filename);

        void CaptureMouse(ICanvasContainer canvas);
        void ReleaseMouseCapture(ICanvasContainer canvas);

        IPathFigureMark CreatePathFigureMark(IManager manager);

        bool CheckCallerPath(string path);
        bool CheckCaller(params string[] caller);

        XmlReaderSettings GetXmlReaderSetting();
    }
}
