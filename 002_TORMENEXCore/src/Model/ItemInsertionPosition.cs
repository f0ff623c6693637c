namespace TORMENEX.Core.Model
{
    /// <summary>
    /// Where a sibling goes relative to its target; Left/Right are the other version's names.
    /// </summary>
    public enum ItemInsertionPosition
    {
        /// <summary>
        /// Only two distinct values exist.
        /// </summary>
        Before,
        After,

        /// <summary>
        /// Left and Right have the same values as Before and After, so a switch may not list both.
        /// </summary>
        Left = Before,
        Right = After,
    }
}
