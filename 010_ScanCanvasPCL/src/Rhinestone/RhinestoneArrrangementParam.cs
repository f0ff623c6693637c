namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// 綴客配置のパラメータ
    /// </summary>
    public class RhinestoneArrrangementParam
    {
        #region 整列値
        /// <summary>
        /// 間隔
        /// </summary>
        public double RhinestonOffsetSpacing;
        /// <summary>
        /// 整列方向
        /// </summary>
        public int RhinestoneOffsetDirectionValue = 1;
        #endregion

        #region プロパティ
        /// <summary>
        /// 綴客の配置パターンを取得または設定します。
        /// </summary>
        public RhinestoneManager.ArrangementPatterns ArrangeType { get; set; }

        /// <summary>
        /// 綴客サイズSSを取得または設定します
        /// </summary>
        public int RhinestoneSizeSS { get; set; } = 10;

        /// <summary>
        /// 綴外のサイズ
        /// </summary>
        public static int PierceSizeSS => 1;

        /// <summary>
        /// 綴客の直径
        /// </summary>
        public int RhinestoneDiameter => RhinestoneManager.Instance.GetRhinestoneDiameter(RhinestoneSizeSS);

        /// <summary>
        /// 綴外の直径
        /// </summary>
        public int PierceDiameter => PierceSizeSS * 2;

        /// <summary>
        /// 沿線綴りの間隔
        /// </summary>
        public double AlongLineSpacing { get; set; } = 100f;  // default
        /// <summary>
        /// 一定間隔並べのX間隔
        /// </summary>
        public double LatticeFillXSpacing { get; set; } = 100f; // default
        /// <summary>
        /// 一定間隔並べのY間隔
        /// </summary>
        public double LatticeFillYSpacing { get; set; } = 100f; // default
        /// <summary>
        /// 一定間隔並べの方向
        /// </summary>
        public double LatticeFillDirAngle { get; set; } = 0f;
        /// <summary>
        /// 一定間隔並べの傾斜
        /// </summary>
        public double LatticeFillSlantAngle { get; set; } = 90f;  // default
        /// <summary>
        /// 輪郭綴りのX間隔
        /// </summary>
        public double ContFillXSpacing { get; set; } = 100f; // default
        /// <summary>
        /// 輪郭綴りのY間隔
        /// </summary>
        public double ContFillYSpacing { get; set; } = 100f;  // default
        /// <summary>
        /// 渦巻綴りの間隔
        /// </summary>
        public double CircleFillSpacing { get; set; } = 100f;  // default
        /// <summary>
        /// 渦巻綴りの目盛数
        /// </summary>
        public int CircleFillStep { get; set; } = 6;
        /// <summary>
        /// 渦巻綴りの開始角度
        /// </summary>
        public double CircleFillStartAngle { get; set; }
        /// <summary>
        /// フィッティング綴りのX間隔
        /// </summary>
        public double FitFillXSpacing { get; set; } = 100f;  // default
        /// <summary>
        /// フィッティング綴りのY間隔
        /// </summary>
        public double FitFillYSpacing { get; set; } = 100f;  // default
        /// <summary>
        /// フィッティング綴りの方向
        /// </summary>
        public double FitFillDirAngle { get; set; }

        /// <summary>
        /// 綴外配置パターン 間隔
        /// </summary>
        public double PierceSpacing { get; set; } = 120f;

        /// <summary>
        /// 綴客半径
        /// </summary>
        public int RhinestoneRadius => RhinestoneDiameter / 2;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Starts from the initializer defaults: size SS 10, spacings 100, slant 90, circle step 6,
        /// pierce spacing 120.
        /// </summary>
        public RhinestoneArrrangementParam() { }

        /// <summary>
        /// 指定したパラメータを複製して初期化
        /// </summary>
        /// <param name="param"></param>
        public RhinestoneArrrangementParam(RhinestoneArrrangementParam param)
        {
            // Copies every property, PierceSpacing included. The public fields
            // RhinestonOffsetSpacing and RhinestoneOffsetDirectionValue are not copied and stay at
            // 0 and 1.
            ArrangeType = param.ArrangeType;
            RhinestoneSizeSS = param.RhinestoneSizeSS;
            AlongLineSpacing = param.AlongLineSpacing;
            LatticeFillXSpacing = param.LatticeFillXSpacing;
            LatticeFillYSpacing = param.LatticeFillYSpacing;
            LatticeFillDirAngle = param.LatticeFillDirAngle;
            LatticeFillSlantAngle = param.LatticeFillSlantAngle;
            ContFillXSpacing = param.ContFillXSpacing;
            ContFillYSpacing = param.ContFillYSpacing;
            CircleFillSpacing = param.CircleFillSpacing;
            CircleFillStep = param.CircleFillStep;
            CircleFillStartAngle = param.CircleFillStartAngle;
            FitFillXSpacing = param.FitFillXSpacing;
            FitFillYSpacing = param.FitFillYSpacing;
            FitFillDirAngle = param.FitFillDirAngle;
            PierceSpacing = param.PierceSpacing;
        }

        #endregion
    }

    /// <summary>
    /// ある綴客番号における1個あたりのカウント情報
    /// </summary>
    public class RhinestoneCountInformation
    {
        /// <summary>
        /// 綴客番号
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// 図形数
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="no"></param>
        /// <param name="unit"></param>
        public RhinestoneCountInformation(int no, string unit)
        {
            No = no;
            // Name is the unit text followed by the number, e.g. unit "No." and no 3 give "No.3".
            // Count is not set here and starts at 0.
            Name = $"{unit}{no}";
        }
    }
}
