/*
 * A PathVm styled as a thin selection outline with a fixed stroke colour, one-unit width and pixel
 * snapping, bound to the given WPF Path, which it keeps for callers.
 */
using ScanCanvas.Vm;
using System.Windows.Shapes;
using System.Collections.Concurrent;

namespace ScanCanvas.Selection
{
    /// <summary>
    /// 選択線を線状に表示するクラス
    /// </summary>
    public class UISelectionLine : PathVm
    {
        private const long BorderColor = 0xff0000ff;
        private const int BorderWidth = 1;

        public Path Path { get; }

        public UISelectionLine(Path path)
        {
            this.Stroke = BorderColor;
            this.StrokeThickness = BorderWidth;
            this.Transparency = true;
            this.SnapsToDevicePixels = true;

            PathBinding.Bind(path, this);

            Path = path;
        }
    }
}
