/*
 * Describes a size change: one flag for whether the width changed, one for the height, and the
 * sizes before and after the change. All four are set once by the constructor.
 */
namespace ScanCanvas.Structures
{
    using System;

    /// <summary>
    /// SCSizeChangedイベントのデータです。
    /// </summary>
    public class SCSizeChangedArgs : EventArgs
    {
        /// <summary>
        /// SCSizeChangedイベントの引数を初期化します。
        /// </summary>
        public SCSizeChangedArgs(bool widthChanged, bool heightChanged, DoubleSize previousSize, DoubleSize newSize)
        {
            // The flags are stored as given rather than computed from PreviousSize and NewSize, so
            // they match the sizes only if the caller passes matching values.
            this.WidthChanged = widthChanged;
            this.HeightChanged = heightChanged;
            this.PreviousSize = previousSize;
            this.NewSize = newSize;
        }

        /// <summary>
        /// 幅が変わったかどうかを取得します。
        /// </summary>
        public bool WidthChanged { get; private set; }


        /// <summary>
        /// 高さが変わったかどうかを取得します。
        /// </summary>
        public bool HeightChanged { get; private set; }


        /// <summary>
        /// 編集前の大きさを取得します。
        /// </summary>
        public DoubleSize PreviousSize { get; private set; }


        /// <summary>
        /// 編集後の大きさを取得します。
        /// </summary>
        public DoubleSize NewSize { get; private set; }
    }
}
