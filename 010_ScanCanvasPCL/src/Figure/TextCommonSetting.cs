namespace ScanCanvas.Figure
{
    /// <summary>
    /// テキストツールの外観に使用する状態を保存するクラスを定義します。
    /// 新たにテキストを使用する時のデフォルト値になります。
    /// </summary>
    public class TextCommonSetting
    {
        /// <summary>
        /// テキスト線の幅の既定値を取得します。
        /// </summary>
        public const int DefaultPenWidth = 100;

        /// <summary>
        /// テキスト線の色の既定値を取得します。
        /// </summary>
        public const long DefaultPenColor = 0xff000000;

        /// <summary>
        /// テキストブラシ色の既定値を取得します。
        /// </summary>
        public const long DefaultBrushColor = 0xffffffff;


        /// <summary>
        /// <see cref="TextCommonSetting"/>のペン状態を取得します。
        /// </summary>
        public Pen Pen { get; }

        /// <summary>
        /// 使用されるテキスト共通設定の現在のインスタンスを取得します。
        /// </summary>
        public static TextCommonSetting Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// アプリケーションテキスト共通設定のインスタンスを初期化します。
        /// </summary>
        private TextCommonSetting()
        {
            Pen = new Pen();

            Initialize();
        }

        /// <summary>
        /// テキスト共通設定のデフォルト値を設定します。
        /// </summary>
        public void Initialize()
        {
            Pen.StrokeColor = DefaultPenColor;
            Pen.StrokeThickness = DefaultPenWidth;
            Pen.FillColor = DefaultBrushColor;
        }

        /// <summary>
        /// 現在の<see cref="TextCommonSetting"/>を格納するフィールド。
        /// </summary>
        private static TextCommonSetting instance = new TextCommonSetting();
    }
}
