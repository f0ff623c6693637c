namespace ScanCanvas
{
    /// <summary>
    /// 重なり順の向き (IManager.Order と比べる)
    /// </summary>
    public static class ScanCanvasOrder
    {
        /// <summary>
        /// 番号が小さいほど下 (一番上が最後)
        /// </summary>
        public const CollectionOrder Asc = CollectionOrder.TopIsLast;
    }
}
