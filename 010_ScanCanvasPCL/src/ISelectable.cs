namespace ScanCanvas
{
    /// <summary>
    /// 選択することができる機能。
    /// 
    /// キャンバス上のアイテムの選択性を定義します。
    /// </summary>
    public interface ISelectable : ICollectable
    {
        /// <summary>
        /// 選択されているかどうかを求めます
        /// </summary>
        bool Selected { get; }
    }
}
