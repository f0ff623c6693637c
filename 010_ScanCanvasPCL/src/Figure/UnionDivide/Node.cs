namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// 节点类
    /// </summary>
    public class Node
    {
        /// <summary>
        /// 轮廓
        /// </summary>
        public geoPointArray.geoFPointArray pOutline;
        /// <summary>
        /// 子节点
        /// </summary>
        public Node pChildNode;
        /// <summary>
        /// 下一个节点
        /// </summary>
        public Node pNextBrotherNode;
        
    };

}
