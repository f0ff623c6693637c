/*
 * Supplies the engine with its Mac parts: the figure builder, free-form factory, text geometry
 * creator, main-thread context, event pump and thumbnail creator, each built once when the service
 * is constructed. DeviceDependentConfig must run after that: it hands the manager to the thumbnail
 * creator, which reads the canvas through it, and sets the default mat. UIContext runs actions on
 * the main thread, either waiting or queued, and Events drains work already pending on the run
 * loop.
 */
using System;
using AppKit;
using Foundation;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Text;

namespace ScanCanvas
{
    /// <summary>
    /// エンジンに Mac 側の部品を渡す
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
            // The thumbnail creator reads the canvas through Manager in each of its methods, so
            // this must be set before any thumbnail is asked for.
            ThumbnailCreator.Manager = manager;
            // 機器の標準の用紙（12インチのマット）。用途ごとの用紙は各画面が設定し直す
            manager.SetCanvasType(CanvasMatType.Inch12P);
        }
    }

    /// <summary>
    /// メインスレッドでの実行
    /// </summary>
    public class UIContext : IUIContext
    {
        public void Invoke(Action action)
        {
            // InvokeOnMainThread waits until the action has run; BeginInvoke below only queues it
            // and returns at once.
            NSApplication.SharedApplication.InvokeOnMainThread(action);
        }

        public void BeginInvoke(Action action)
        {
            NSApplication.SharedApplication.BeginInvokeOnMainThread(action);
        }
    }
}

namespace ScanCanvas.Messages
{
    /// <summary>
    /// たまったメインスレッドの処理を流す
    /// </summary>
    public class Events : IEvents
    {
        public void DoEvents()
        {
            // Running until "now" makes one pass of the current run loop over sources already
            // pending and returns without waiting for new ones.
            NSRunLoop.Current.RunUntil(NSDate.Now);
        }
    }
}
