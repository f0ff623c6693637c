/*
 * Describes a canvas layout in millimetres: the work area, the margins around it, and a header and
 * side margin that frame the whole mat. Fixed presets are shared static instances, while roll
 * feeder, image trace and free layouts are built per call from an SC size through UnitConverter.
 * GetInfo selects or builds an instance by type. GetMatType, GetMatTypeForFCM and GetMatSize map a
 * canvas type to the mat it is written to and to that mat's size in SC units. Derived sizes are
 * recomputed from the stored values on every read.
 */
using System;
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// キャンバスの種類、キャンバスの大きさ
    /// ステージの大きさ
    /// FCMの大きさ
    /// 2つは各プロジェクトで定義しないと移植性が著しく下がる
    /// </summary>
    public class CanvasSizeInfo
    {
        /// <summary>
        /// Every size and margin is 0, so all derived sizes are 0 as well.
        /// </summary>
        public static readonly CanvasSizeInfo None = new CanvasSizeInfo(CanvasMatType.None,
                                            0, 0, 0, 0, 0, 0, 0, 0);
        /// <summary>
        /// Presets give their values as literals, so changing a private constant below does not
        /// change them. For Inch12P, AllWidth = 296.67 + 3 + 5.13 = 304.8 and AllHeight = 298.8 + 3
        /// + 3 = 304.8.
        /// </summary>
        public static readonly CanvasSizeInfo Inch12P = new CanvasSizeInfo(CanvasMatType.Inch12P,
                                            56.088, 21.168, 3, 3, 5.13, 3, 296.67, 298.8);
        /// <summary>
        /// L presets swap width and height. Here the 5.13 margin moves from the right to the
        /// bottom, so AllWidth and AllHeight stay 304.8.
        /// </summary>
        public static readonly CanvasSizeInfo Inch12L = new CanvasSizeInfo(CanvasMatType.Inch12L,
                                            56.088, 21.168, 3, 3, 3, 5.13, 298.8, 296.67);
        /// <summary>
        /// Same width and margins as Inch12P with a longer work area: AllHeight = 603.6 + 6 =
        /// 609.6.
        /// </summary>
        public static readonly CanvasSizeInfo Inch24P = new CanvasSizeInfo(CanvasMatType.Inch24P,
                                            56.088, 21.168, 3, 3, 5.13, 3, 296.67, 603.6);
        public static readonly CanvasSizeInfo Inch24L = new CanvasSizeInfo(CanvasMatType.Inch24L,
                                            56.088, 21.168, 3, 3, 3, 5.13, 603.6, 296.67);
        /// <summary>
        /// Paper presets use a margin of 3 on every side. For A4P, AllWidth = 204 + 6 = 210 and
        /// AllHeight = 291 + 6 = 297.
        /// </summary>
        public static readonly CanvasSizeInfo A4P = new CanvasSizeInfo(CanvasMatType.A4P,
                                            56.088, 21.168, 3, 3, 3, 3, 204, 291);
        public static readonly CanvasSizeInfo A4L = new CanvasSizeInfo(CanvasMatType.A4L,
                                            56.088, 21.168, 3, 3, 3, 3, 291, 204);
        public static readonly CanvasSizeInfo LetterP = new CanvasSizeInfo(CanvasMatType.LetterP,
                                            56.088, 21.168, 3, 3, 3, 3, 209.9, 273.4);
        public static readonly CanvasSizeInfo LetterL = new CanvasSizeInfo(CanvasMatType.LetterL,
                                            56.088, 21.168, 3, 3, 3, 3, 273.4, 209.9);
        public static readonly CanvasSizeInfo PostCardP = new CanvasSizeInfo(CanvasMatType.PostCardP,
                                            56.088, 21.168, 3, 3, 3, 3, 94, 142);
        public static readonly CanvasSizeInfo PostCardL = new CanvasSizeInfo(CanvasMatType.PostCardL,
                                            56.088, 21.168, 3, 3, 3, 3, 142, 94);
        public static readonly CanvasSizeInfo A3P = new CanvasSizeInfo(CanvasMatType.A3P,
                                            56.088, 21.168, 3, 3, 3, 3, 291, 414);
        public static readonly CanvasSizeInfo A3L = new CanvasSizeInfo(CanvasMatType.A3L,
                                            56.088, 21.168, 3, 3, 3, 3, 414, 291);
        public static readonly CanvasSizeInfo LedgerP = new CanvasSizeInfo(CanvasMatType.LedgerP,
                                            56.088, 21.168, 3, 3, 3, 3, 273.4, 425.8);
        public static readonly CanvasSizeInfo LedgerL = new CanvasSizeInfo(CanvasMatType.LedgerL,
                                            56.088, 21.168, 3, 3, 3, 3, 425.8, 273.4);
        //----- 定数 -----
        private const double HEADER_HEIGHT = 56.088;

        private const double LEFT_MARGIN = 21.168;

        // ロールフィーダーの余白、作業領域の大きさ
        private const double ROLL_MARGIN_LEFT = 25;
        /// <summary>
        /// The ROLL_* values feed the roll feeder builders. ROLL_WIDTH is the fixed work size
        /// across the roll, and the other dimension comes from the canvas size.
        /// </summary>
        private const double ROLL_MARGIN_TOP = 10;
        private const double ROLL_MARGIN_RIGHT = 28;
        private const double ROLL_MARGIN_BOTTOM = 33.5;
        private const double ROLL_WIDTH = 251.8;
        // 12インチマット複写マット作業領域
        private const double INCH12_MARGIN_LEFT = 3;
        private const double INCH12_MARGIN_TOP = 3;
        private const double INCH12_MARGIN_RIGHT = 5.13;
        private const double INCH12_MARGIN_BOTTOM = 3;
        /// <summary>
        /// Also the width limit GetFreeInfo applies to a free canvas.
        /// </summary>
        private const double INCH12_WIDTH = 296.67;
        private const double INCH12_HEIGHT = 298.8;
        // 24インチマット複写マット作業領域
        private const double INCH24_MARGIN_LEFT = 3;
        private const double INCH24_MARGIN_TOP = 3;
        private const double INCH24_MARGIN_RIGHT = 5.13;
        private const double INCH24_MARGIN_BOTTOM = 3;
        private const double INCH24_WIDTH = 296.67;
        private const double INCH24_HEIGHT = 603.6;
        // A4
        private const double A4_MARGIN_LEFT = 3;
        private const double A4_MARGIN_TOP = 3;
        private const double A4_MARGIN_RIGHT = 3;
        private const double A4_MARGIN_BOTTOM = 3;
        private const double A4_WIDTH = 204;
        private const double A4_HEIGHT = 291;
        // Letter
        private const double LETTER_MARGIN_LEFT = 3;
        private const double LETTER_MARGIN_TOP = 3;
        private const double LETTER_MARGIN_RIGHT = 3;
        private const double LETTER_MARGIN_BOTTOM = 3;
        private const double LETTER_WIDTH = 209.9;
        private const double LETTER_HEIGHT = 273.4;
        // ハガキ
        private const double POSTCARD_MARGIN_LEFT = 3;
        private const double POSTCARD_MARGIN_TOP = 3;
        private const double POSTCARD_MARGIN_RIGHT = 3;
        private const double POSTCARD_MARGIN_BOTTOM = 3;
        private const double POSTCARD_WIDTH = 94;
        private const double POSTCARD_HEIGHT = 142;
        // A3
        private const double A3_MARGIN_LEFT = 3;
        private const double A3_MARGIN_TOP = 3;
        private const double A3_MARGIN_RIGHT = 3;
        private const double A3_MARGIN_BOTTOM = 3;
        private const double A3_WIDTH = 291;
        private const double A3_HEIGHT = 414;
        // ledger
        private const double LEDGER_MARGIN_LEFT = 3;
        private const double LEDGER_MARGIN_TOP = 3;
        private const double LEDGER_MARGIN_RIGHT = 3;
        private const double LEDGER_MARGIN_BOTTOM = 3;
        private const double LEDGER_WIDTH = 273.4;
        private const double LEDGER_HEIGHT = 425.8;
        // フリー
        private const double FREE_MARGIN_LEFT = 0;
        private const double FREE_MARGIN_TOP = 0;
        private const double FREE_MARGIN_RIGHT = 0;
        private const double FREE_MARGIN_BOTTOM = 0;

        /// <summary>
        /// ヘッダ一の高さ(横置きの時は使用しない)
        /// </summary>
        public double HeaderHeight { get; private set; }
        /// <summary>
        /// キャンバス全体のマージン(横置きの時は使用しない)
        /// </summary>
        public double LeftMargin { get; private set; }
        /// <summary>
        /// キャンバスの種類
        /// </summary>
        public CanvasMatType Type { get; private set; }
        /// <summary>
        /// キャンバス(作業領域)の左手の余白
        /// </summary>
        public double MarginLeft { get; private set; }
        /// <summary>
        /// キャンバス(作業領域)の上部の余白
        /// </summary>
        public double MarginTop { get; private set; }
        /// <summary>
        /// キャンバス(作業領域)の右手の余白
        /// </summary>
        public double MarginRight { get; private set; }
        /// <summary>
        /// キャンバス(作業領域)の下部の余白
        /// </summary>
        public double MarginBottom { get; private set; }
        /// <summary>
        /// キャンバス(作業領域)の作業可能幅
        /// </summary>
        public double Width { get; private set; }
        /// <summary>
        /// キャンバス(作業領域)の作業可能高さ
        /// </summary>
        public double Height { get; private set; }

        /// <summary>
        /// AllWidth and AllHeight add the work-area margins to the work size; the SC properties
        /// below convert these same values.
        /// </summary>
        public double AllWidth
        {
            get { return Width + MarginLeft + MarginRight; }
        }
        public double AllHeight
        {
            get { return Height + MarginTop + MarginBottom; }
        }
        /// <summary>
        /// MatWidth and MatHeight add LeftMargin on both sides and HeaderHeight at top and bottom.
        /// For A4P, MatWidth = 210 + 42.336 = 252.336 and MatHeight = 297 + 112.176 = 409.176.
        /// </summary>
        public double MatWidth
        {
            get { return AllWidth + LeftMargin * 2; }
        }
        public double MatHeight
        {
            get { return AllHeight + HeaderHeight * 2; }
        }
        /// <summary>
        /// 作業領域のサイズ
        /// </summary>
        public DoubleSize Size
        {
            get { return new DoubleSize(Width, Height); }
        }
        /// <summary>
        /// 作業領域のサイズ(SC単位)
        /// </summary>
        public DoubleSize SizeSC
        {
            get { return new DoubleSize(ToSC(Width), ToSC(Height)); }
        }
        /// <summary>
        /// 定規を含めたキャンバス全体のサイズ
        /// </summary>
        public DoubleSize AllSize
        {
            get { return new DoubleSize(AllWidth, AllHeight); }
        }
        /// <summary>
        /// 定規を含めたキャンバス全体のサイズ(SC単位)
        /// </summary>
        public DoubleSize AllSizeSC
        {
            get { return new DoubleSize(ToSC(AllWidth), ToSC(AllHeight)); }
        }

        /// <summary>
        /// CanvasSizeInfoのコンストラクタ
        /// </summary>
        /// <param name="type"></param>
        /// <param name="headerHeight"></param>
        /// <param name="leftMargin"></param>
        /// <param name="marginLeft"></param>
        /// <param name="marginTop"></param>
        /// <param name="marginRight"></param>
        /// <param name="marginBottom"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public CanvasSizeInfo(CanvasMatType type, double headerHeight, double leftMargin,
            double marginLeft, double marginTop, double marginRight, double marginBottom,
            double width, double height)
        {
            Type = type;
            HeaderHeight = headerHeight;
            LeftMargin = leftMargin;
            MarginLeft = marginLeft;
            MarginTop = marginTop;
            MarginRight = marginRight;
            MarginBottom = marginBottom;
            Width = width;
            Height = height;
        }

        public const UnitConverter.Unit UNIT = UnitConverter.Unit.mm;
        /// <summary>
        /// Converts a millimetre value to SC units using UNIT.
        /// </summary>
        public static double ToSC(double value)
        {
            return UnitConverter.ToSC(value, UNIT);
        }

        /// <summary>
        /// Consulted by GetFreeInfo. When unset, the null-coalescing default of true applies, so
        /// the width limit stays on unless a handler returns false.
        /// </summary>
        public static Func<bool> NeedLimitFreeSizeWidth { get; set; }

        /// <summary>
        /// Builds a free canvas from an SC size. When the width in millimetres exceeds INCH12_WIDTH
        /// and the limit applies, the excess becomes the right margin and the work width shrinks by
        /// the same amount. So 350 mm gives MarginRight 53.33, Width 296.67 and AllWidth still 350.
        /// The height is used in full.
        /// </summary>
        public static CanvasSizeInfo GetFreeInfo(DoubleSize size)
        {
            var w = UnitConverter.SCToMM(size.W);
            var h = UnitConverter.SCToMM(size.H);

            var width_m = 0d; // フリーの作業領域の幅がマット出力範囲の幅を超えたときに、超えた分を右余白に回す補正

            // プラグインに制限をかけさせる
            if (w > INCH12_WIDTH && (NeedLimitFreeSizeWidth?.Invoke()??true))
            {
                width_m += w - INCH12_WIDTH;
            }

            return new CanvasSizeInfo(CanvasMatType.Free,
                                        FREE_MARGIN_TOP,
                                        FREE_MARGIN_LEFT,
                                        FREE_MARGIN_LEFT,
                                        FREE_MARGIN_TOP,
                                        width_m,
                                        FREE_MARGIN_BOTTOM,
                                        UnitConverter.SCToMM(size.W) - FREE_MARGIN_RIGHT - width_m,
                                        UnitConverter.SCToMM(size.H) - FREE_MARGIN_TOP - FREE_MARGIN_BOTTOM);
        }

        /// <summary>
        /// キャンバスサイズを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static CanvasSizeInfo GetInfo(CanvasMatType type)
        {
            // Fixed presets ignore the size; the size-dependent types get an empty DoubleSize from
            // this overload.
            return GetInfo(type, new DoubleSize());
        }

        /// <summary>
        /// Returns the shared instance for fixed presets and builds a new one from canvasSize for
        /// image trace, roll feeder and free. Any other value gives null. Roll feeder P uses only
        /// the height of canvasSize, and roll feeder L only the width.
        /// </summary>
        public static CanvasSizeInfo GetInfo(CanvasMatType type, DoubleSize canvasSize)
        {
            switch (type)
            {
                case CanvasMatType.None:
                    return CanvasSizeInfo.None;
                case CanvasMatType.Inch12P:
                    return CanvasSizeInfo.Inch12P;
                case CanvasMatType.Inch12L:
                    return CanvasSizeInfo.Inch12L;
                case CanvasMatType.Inch24P:
                    return CanvasSizeInfo.Inch24P;
                case CanvasMatType.Inch24L:
                    return CanvasSizeInfo.Inch24L;
                case CanvasMatType.A4P:
                    return CanvasSizeInfo.A4P;
                case CanvasMatType.A4L:
                    return CanvasSizeInfo.A4L;
                case CanvasMatType.LetterP:
                    return CanvasSizeInfo.LetterP;
                case CanvasMatType.LetterL:
                    return CanvasSizeInfo.LetterL;
                case CanvasMatType.PostCardP:
                    return CanvasSizeInfo.PostCardP;
                case CanvasMatType.PostCardL:
                    return CanvasSizeInfo.PostCardL;
                case CanvasMatType.A3P:
                    return CanvasSizeInfo.A3P;
                case CanvasMatType.A3L:
                    return CanvasSizeInfo.A3L;
                case CanvasMatType.LedgerP:
                    return CanvasSizeInfo.LedgerP;
                case CanvasMatType.LedgerL:
                    return CanvasSizeInfo.LedgerL;
                case CanvasMatType.ImageTraceMat:
                    return GetImageTraceMatInfo(canvasSize);
                case CanvasMatType.RollFeederP:
                    return GetRollFeederPInfo(canvasSize.H);
                case CanvasMatType.RollFeederL:
                    return GetRollFeederLInfo(canvasSize.W);
                case CanvasMatType.Free:
                    return CanvasSizeInfo.GetFreeInfo(canvasSize);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 指定したキャンバスの種類を書き出すマットのサイズを取得する
        /// </summary>
        /// <param name="type">キャンバスの種類</param>
        /// <param name="back">キャンバスサイズ情報</param>
        /// <returns>size</returns>
        public static DoubleSize GetMatSize(CanvasMatType type, ICanvasBack back)
        {
            // The type is first mapped through GetMatType. Mat presets return their full size with
            // margins, and image trace returns only the current work area. Free and roll feeder
            // return the current canvas's full size. Anything else, including A3L and LedgerL,
            // which map to themselves, gives 0 by 0.
            CanvasMatType matType = GetMatType(type, back);
            switch (matType)
            {
                case CanvasMatType.Inch12P:
                case CanvasMatType.Inch12L:
                case CanvasMatType.Inch24P:
                case CanvasMatType.Inch24L:
                    return GetInfo(matType, new DoubleSize()).AllSizeSC;
                case CanvasMatType.ImageTraceMat:
                    return back.CurrentSizeInfo.SizeSC;
                case CanvasMatType.Free:
                case CanvasMatType.RollFeederP:
                case CanvasMatType.RollFeederL:
                    return back.CurrentSizeInfo.AllSizeSC;
                default:
                    return new DoubleSize(0, 0);
            }
        }
        /// <summary>
        /// 複写マットに書き出す領域の種類を取得する
        /// </summary>
        /// <param name="type">キャンバスの種類</param>
        /// <param name="back">キャンバスサイズ情報</param>
        /// <returns>CanvasMatType</returns>
        public static CanvasMatType GetMatType(CanvasMatType type, ICanvasBack back)
        {
            // Portrait and landscape A4, Letter and PostCard map to Inch12P, and A3P and LedgerP
            // map to Inch24P. Every other type, including A3L and LedgerL, is returned unchanged;
            // back is not read.
            switch (type)
            {
                case CanvasMatType.A4P:
                case CanvasMatType.A4L:
                case CanvasMatType.LetterP:
                case CanvasMatType.LetterL:
                case CanvasMatType.PostCardP:
                case CanvasMatType.PostCardL:
                    return CanvasMatType.Inch12P;
                case CanvasMatType.A3P:
                case CanvasMatType.LedgerP:
                    return CanvasMatType.Inch24P;
                default:
                    return type;
            }
        }
        /// <summary>
        /// 複写マットに書き出す領域の種類を取得する(FCMは代用する複写マットのサイズが機種によって混在しているのでサイズ指定が必要)
        /// </summary>
        /// <param name="type">キャンバスの種類</param>
        /// <param name="back">キャンバスサイズ情報</param>
        /// <returns>CanvasMatType</returns>
        public static CanvasMatType GetMatTypeForFCM(CanvasMatType type, ICanvasBack back)
        {
            // Same mapping as GetMatType except for Free, which picks by height. A current
            // AllHeight above Inch12P.AllHeight (304.8) selects Inch24P; anything up to and
            // including it selects Inch12P.
            switch (type)
            {
                case CanvasMatType.Free:
                    if (back.CurrentSizeInfo.AllHeight > CanvasSizeInfo.Inch12P.AllHeight)
                    {
                        return CanvasMatType.Inch24P;
                    }
                    else
                    {
                        return CanvasMatType.Inch12P;
                    }
                case CanvasMatType.A4P:
                case CanvasMatType.A4L:
                case CanvasMatType.LetterP:
                case CanvasMatType.LetterL:
                case CanvasMatType.PostCardP:
                case CanvasMatType.PostCardL:
                    return CanvasMatType.Inch12P;
                case CanvasMatType.A3P:
                case CanvasMatType.LedgerP:
                    return CanvasMatType.Inch24P;

                default:
                    return type;
            }
        }
        /// <summary>
        /// ロールフィーダーのキャンバスサイズ情報を取得する
        /// </summary>
        /// <param name="length">キャンバスの縦幅</param>
        /// <returns></returns>
        public static CanvasSizeInfo GetRollFeederPInfo(double length)
        {
            // The margins keep their own sides and the width is the fixed roll width. The work
            // height is the length in millimetres minus the top and bottom margins: 500 mm gives
            // 500 - 10 - 33.5 = 456.5.
            return new CanvasSizeInfo(CanvasMatType.RollFeederP,
                0, 0,
                CanvasSizeInfo.ROLL_MARGIN_LEFT,
                CanvasSizeInfo.ROLL_MARGIN_TOP,
                CanvasSizeInfo.ROLL_MARGIN_RIGHT,
                CanvasSizeInfo.ROLL_MARGIN_BOTTOM,
                CanvasSizeInfo.ROLL_WIDTH,
                UnitConverter.SCToMM(length) - CanvasSizeInfo.ROLL_MARGIN_TOP - CanvasSizeInfo.ROLL_MARGIN_BOTTOM);
        }
        /// <summary>
        /// ロールフィーダーのキャンバスサイズ情報を取得する
        /// </summary>
        /// <param name="length">キャンバスの横幅</param>
        /// <returns></returns>
        public static CanvasSizeInfo GetRollFeederLInfo(double length)
        {
            // The portrait margins are turned a quarter, so left, top, right and bottom become 10,
            // 28, 33.5 and 25. The work width is the length in millimetres minus 10 and 33.5, and
            // the height is the fixed roll width.
            return new CanvasSizeInfo(CanvasMatType.RollFeederL,
                0, 0,
                CanvasSizeInfo.ROLL_MARGIN_TOP,
                CanvasSizeInfo.ROLL_MARGIN_RIGHT,
                CanvasSizeInfo.ROLL_MARGIN_BOTTOM,
                CanvasSizeInfo.ROLL_MARGIN_LEFT,
                UnitConverter.SCToMM(length) - CanvasSizeInfo.ROLL_MARGIN_TOP - CanvasSizeInfo.ROLL_MARGIN_BOTTOM,
                CanvasSizeInfo.ROLL_WIDTH);
        }

        /// <summary>
        /// 画像トレースマットのサイズ情報を取得する
        /// </summary>
        /// <param name="size">キャンバスのサイズ</param>
        /// <returns></returns>
        public static CanvasSizeInfo GetImageTraceMatInfo(DoubleSize size)
        {
            // No header or margins, so the work area and the full size are both the given size in
            // millimetres.
            return new CanvasSizeInfo(CanvasMatType.ImageTraceMat,
                0, 0, 0, 0, 0, 0,
                UnitConverter.SCToMM(size.W), UnitConverter.SCToMM(size.H));
        }

        /// <summary>
        /// カット領域の長さからキャンバスの領域を取得する
        /// </summary>
        /// <param name="cutAreaLengthSC">カット領域の長さ</param>
        /// <returns></returns>
        public static double ConvertRollFeederCutAreaToCanvasArea(double cutAreaLengthSC)
        {
            // Adds the roll top and bottom margins (43.5 mm in total) in SC units to a cut length.
            // This is the counterpart of the subtraction in GetRollFeederPInfo.
            return cutAreaLengthSC + UnitConverter.MMToSC(CanvasSizeInfo.ROLL_MARGIN_TOP) + UnitConverter
                .MMToSC(CanvasSizeInfo.ROLL_MARGIN_BOTTOM);
        }

        public static double ConvertFreeCutAreaToCanvasArea(double cutAreaLengthSC)
        {
            // Same conversion for free canvases, using the free top and bottom margins.
            return cutAreaLengthSC + UnitConverter.MMToSC(CanvasSizeInfo.FREE_MARGIN_TOP) + UnitConverter
                .MMToSC(CanvasSizeInfo.FREE_MARGIN_BOTTOM);
        }
    }
}
