namespace TORMENEX.Core.Model
{
    /// <summary>
    /// Where a child goes in its container: at the end, or at the top (the other names).
    /// </summary>
    public enum ItemInsertionPoint
    {
        /// <summary>
        /// Only two distinct values; the aliases reuse them.
        /// </summary>
        End,
        Top,

        AddTail = End,
        /// <summary>
        /// Inside here equals Top and is a different type from InsertionPosition.Inside.
        /// </summary>
        Inside = Top,
    }
}
