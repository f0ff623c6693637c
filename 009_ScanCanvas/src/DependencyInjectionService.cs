/*
 * Gives the engine its WPF-side parts as properties, each created once when the service is
 * constructed, and sets the machine's default mat through DeviceDependentConfig. UIContext runs
 * work on the dispatcher of the thread that created it.
 */
using System;
using System.Windows;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Text;

namespace ScanCanvas
{
    /// <summary>
    /// エンジンにWPF側の部品(図形・選択枠・文字の輪郭・UIスレッド・サムネイル)を渡す
    /// </summary>
    public class DependencyInjectionService : IDependencyInjectionService
    {
        public IFigureBuilder FigureBuilder { get; } = new FigureBuilder();
        public IFreeFormFactory FreeFormFactory { get; } = new FreeFormFactory();
        public ITextGeometryCreator TextGeometryCreator { get; } = new TextGeometryCreator();
        public IUIContext UIContext { get; } = new UIContext();
        public IEvents Events { get; } = new Events();
        public IThumbnailCreator ThumbnailCreator { get; } = new ThumbnailCreator();

        public void DeviceDependentConfig(IManager manager)
        {
            // 機器の標準の用紙（12インチのマット）。用途ごとの用紙は各画面が設定し直す
            manager.SetCanvasType(CanvasMatType.Inch12P);
        }
    }

    /// <summary>
    /// UIスレッド(Dispatcher)で実行する
    /// </summary>
    public class UIContext : IUIContext
    {
        /// <summary>
        /// Captured at construction, so the object must be created on the UI thread for Invoke and
        /// BeginInvoke to reach that thread.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        public void Invoke(Action action)
        {
            // On the dispatcher's own thread the action runs directly. From any other thread,
            // Invoke blocks until the UI thread has run it.
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        public void BeginInvoke(Action action)
        {
            // Queues the action and returns without waiting, even when called on the UI thread.
            dispatcher.BeginInvoke(action);
        }
    }
}
