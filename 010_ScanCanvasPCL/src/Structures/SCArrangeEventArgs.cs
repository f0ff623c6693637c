/*
 * Reports arrangement progress as a read-only pair: the total count and how many have been
 * processed. Both are stored by the constructor without checks.
 */
using System;

namespace ScanCanvas.Structures
{
    /// <summary>
    ///  配置進捗イベントで使われるイベントアーギュメント
    ///  Total  総数
    ///  Processed 処理された分
    /// </summary>
    public class ArrangeProgressEventArgs : EventArgs
    {
        public int Total { get; private set; }
        public int Processed { get; private set; }

        public ArrangeProgressEventArgs(int total, int processed)
        {
            this.Total = total;
            this.Processed = processed;
        }
    }
}
