/*
 * Wraps a panel for the portable code. It is initialised from an untyped object with Init. It
 * reports position in canvas and screen terms, plus size, scale and color. It can update, show and
 * hide itself and convert a point relative to another wrapper. It raises size and mouse events,
 * and Owner links it to an ICanvasManager.
 */
namespace ScanCanvas
{
    using ScanCanvas.Structures;


    public interface IPanelWrapper
    {
        ICanvasManager Owner { get; set; }

        void AddBehavior(object behavior);

        DoublePoint Pos { get; }

        DoublePoint ScreenPos { get; }

        double X { get; }
        double Y { get; }
        double Width { get; set; }
        double Height { get; set; }
        double Scale { get; set; }

        long Color { get; set; }

        /// <summary>
        /// Init and IsEquals both take an untyped object, so the wrapped element's type is not
        /// fixed by this interface.
        /// </summary>
        void Init(object obj);

        bool MouseInMe { get; }

        bool IsEquals(object obj);

        void Update();

        void Hide();
        void Show();

        /// <summary>
        /// 自分からの相対的な位置を計算します
        /// </summary>
        DoublePoint ConvertPointTo(DoublePoint point, IPanelWrapper relativeTo);

        event SCSizeChangedHandler SizeChanged;

        event SCMouseEventHandler MouseMove;
        event SCMouseEventHandler MouseDoubleClick;
        event SCMouseEventHandler MouseLeftButtonDown;
        event SCMouseEventHandler MouseLeftButtonUp;
        event SCMouseEventHandler MouseRightButtonDown;
        event SCMouseEventHandler MouseRightButtonUp;
        event SCMouseEventHandler MouseEnter;
        event SCMouseEventHandler MouseLeave;
    }
}
