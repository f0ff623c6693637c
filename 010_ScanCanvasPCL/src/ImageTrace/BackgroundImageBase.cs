using ScanCanvas.Structures;

namespace ScanCanvas.ImageTrace {
    /// <summary>
    /// BackgroundImageの基底クラス
    /// </summary>
    public class BackgroundImageBase : IBackgroundImage {
        /// <summary>
        /// Imageのバイナリ
        /// </summary>
        public byte[] Source { get; }

        /// <summary>
        /// プロパティ
        /// </summary>
        public virtual DoubleSize Size {
            // Size is recomputed through GetSize on every read; nothing is cached here.
            get {
                return GetSize();
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="imageData"></param>
        public BackgroundImageBase( byte[] imageData ) {
            Source = imageData;
        }

        /// <summary>
        /// 継承先でSizeを取得する
        /// </summary>
        /// <returns></returns>
        protected virtual DoubleSize GetSize() {
            // The base class has no way to read dimensions, so it reports a default size until a
            // derived class overrides this.
            return default( DoubleSize );
        }
    }
}
