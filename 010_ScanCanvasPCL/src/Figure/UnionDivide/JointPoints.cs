namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// 连接点
    /// </summary>
    public class JointPoint
    {
        /// <summary>
        /// 连接类型
        /// </summary>
        public int type; //0 表示无连接,不是交点类型 1 = 交点, 2 = 左端点 3 = 右端点
        /// <summary>
        /// X坐标
        /// </summary>
        public double x;
        /// <summary>
        /// Y坐标
        /// </summary>
        public double y;
        /// <summary>
        /// 距离
        /// </summary>
        public double dist;
        /// <summary>
        /// 线段1ID
        /// </summary>
        public int lid1;
        /// <summary>
        /// 线段2ID
        /// </summary>
        public int lid2;
        /// <summary>
        /// 点1ID
        /// </summary>
        public int id1;
        /// <summary>
        /// 点2ID
        /// </summary>
        public int id2;

        /// <summary>
        /// 克隆点
        /// </summary>
        /// <returns></returns>
        public JointPoint Clone()
        {
            // Every field is a value type, so this copy shares nothing with the original and
            // editing the clone never changes the source point. A field added to JointPoint must
            // also be added here, or Clone will leave it at its default.
            JointPoint pJ = new JointPoint()
            {
                x = x,
                y = y,
                dist = dist,
                type = type,
                lid1 = lid1,
                lid2 = lid2,
                id1 = id1,
                id2 = id2
            };
            return pJ;
        }
    }
    /// <summary>
    /// 连接点数组
    /// </summary>
    public class JointPoints
    {
        /// <summary>
        /// 连接点数组
        /// </summary>
        public JointPoint[] pJPnt;
        /// <summary>
        /// 连接点数组个数
        /// </summary>
        public int nJPnt;
        public int nAlloc;
    };
}
