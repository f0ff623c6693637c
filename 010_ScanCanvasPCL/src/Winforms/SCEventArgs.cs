/*
 * Wraps a canvas manager reference as event data, set once by the constructor and read-only
 * outside the class.
 */
namespace ScanCanvas.Structures
{
    using System;

    /// <summary>
    /// キャンバスからManager（レイヤー）に伝えるイベント引数
    /// </summary>
    public class SCCanvasEventArgs : EventArgs
    {
        public ICanvasManager CanvasManager { get; private set; }

        public SCCanvasEventArgs(ICanvasManager canvasman)
        {
            this.CanvasManager = canvasman;
        }
    }
}
