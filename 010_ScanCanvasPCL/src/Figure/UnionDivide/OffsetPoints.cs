namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// 偏移坐标
    /// </summary>
    public class OffsetPoint
    {
        /// <summary>
        /// X坐标
        /// </summary>
        public double x;
        /// <summary>
        /// Y坐标
        /// </summary>
        public double y;
        /// <summary>
        /// 源X坐标
        /// </summary>
        public double org_x;
        /// <summary>
        /// 源Y坐标
        /// </summary>
        public double org_y;
        /// <summary>
        /// 线段长度
        /// </summary>
        public double dLen;
        /// <summary>
        /// 余弦角度
        /// </summary>
        public double cos1;
        /// <summary>
        /// 正弦角度
        /// </summary>
        public double sin1;
        /// <summary>
        /// 正弦角度
        /// </summary>
        public double sin2;

        //Bezier Use
        public const int OFFSET_FLAG_CONVEX = 0x0001;
        /// <summary>
        /// Each OFFSET_FLAG value is a separate bit (0x0001, 0x0002, 0x0004, 0x0008), so several
        /// can sit in flag at once. For example, CONVEX|ROUND gives 0x0005, so test a single flag
        /// with &amp; rather than ==.
        /// </summary>
        public const int OFFSET_FLAG_BEVEL = 0x0002;
        public const int OFFSET_FLAG_ROUND = 0x0004;
        public const int OFFSET_FLAG_NEEDRESET = 0x0008;
        /// <summary>
        /// 标志
        /// </summary>
        public int flag;
        /// <summary>
        /// This constant is an int while len34 is a double. -1 converts exactly to -1.0, so
        /// comparing len34 with OFFSET_LEN34_INIT for equality is exact.
        /// </summary>
        public const int OFFSET_LEN34_INIT = -1;
        public double len34;
    };
    /// <summary>
    /// 矩形
    /// </summary>
    public class DRect
    {
        /// <summary>
        /// 左
        /// </summary>
        public double l;
        /// <summary>
        /// 上
        /// </summary>
        public double t;
        /// <summary>
        /// 右
        /// </summary>
        public double r;
        /// <summary>
        /// 底
        /// </summary>
        public double b;
    };
    /// <summary>
    /// 偏移坐标数组
    /// </summary>
    public class OffsetPoints
    {
        /// <summary>
        /// 包围盒
        /// </summary>
        public DRect BBox = new DRect();
        /// <summary>
        /// 偏移数组
        /// </summary>
        public OffsetPoint[] pOPnt;  //偏移数组
        /// <summary>
        /// 偏移个数
        /// </summary>
        public int nOPnt;   //偏移个数
    };
}
