
/*
 * Keeps one shared pen that supplies the freeform tool's default appearance: the static field
 * builds the single instance, whose constructor creates the pen and fills it through Initialize.
 * Every caller of Instance gets the same object, so edits to its pen show up everywhere until
 * Initialize restores the defaults.
 */
namespace ScanCanvas.Figure
{
    /// <summary>
    /// フリーフォームツールの外観に使用する状態を保存するクラスを定義します。
    /// 新たにフリーフォームを使用する時のデフォルト値になります。
    /// </summary>
    public class FreeFormCommonSetting
    {
        /// <summary>
        /// フリーフォーム線の幅の既定値を取得します。
        /// </summary>
        public const int DefaultPenWidth = 100;

        /// <summary>
        /// フリーフォームのピアスサイズの既定値を取得します。
        /// </summary>
        public const int DefaultPierceSize = 100;

        /// <summary>
        /// フリーフォーム線の色の既定値を取得します。
        /// </summary>
        public const long DefaultPenColor = 0xff000000;

        /// <summary>
        /// フリーフォームブラシ色の既定値を取得します。
        /// </summary>
        public const long DefaultBrushColor = 0xffffffff;

        /// <summary>
        /// 線の状態の既定値を取得します。
        /// </summary>
        public const PenStyle DefaultPenStyle = PenStyle.Solid;


        /// <summary>
        /// <see cref="FreeFormCommonSetting"/>のペン状態を取得します。
        /// </summary>
        public Pen Pen { get; }

        /// <summary>
        /// 使用されるフリーフォーム共通設定の現在のインスタンスを取得します。
        /// </summary>
        public static FreeFormCommonSetting Instance
        {
            get
            {
                // The static field initializer runs before this first read, so the value returned
                // is never null.
                return instance;
            }
        }

        /// <summary>
        /// アプリケーションフリーフォーム共通設定のインスタンスを初期化します。
        /// </summary>
        private FreeFormCommonSetting()
        {
            // The pen must exist before Initialize runs, because Initialize writes straight into
            // it.
            Pen = new Pen();

            Initialize();
        }

        /// <summary>
        /// フリーフォーム共通設定のデフォルト値を設定します。
        /// </summary>
        public void Initialize()
        {
            // Only these five pen properties are reset; any others keep their current values.
            Pen.StrokeColor = DefaultPenColor;
            Pen.StrokeThickness = DefaultPenWidth;
            Pen.PierceSize = DefaultPierceSize;
            Pen.FillColor = DefaultBrushColor;
            Pen.PenStyle = DefaultPenStyle;
        }

        /// <summary>
        /// 現在の<see cref="FreeFormCommonSetting"/>を格納するフィールド。
        /// </summary>
        private static FreeFormCommonSetting instance = new FreeFormCommonSetting();
    }
}
