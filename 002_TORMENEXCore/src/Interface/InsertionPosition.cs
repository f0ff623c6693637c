namespace TORMENEX.Core.Interface
{
    /// <summary>
    /// Where a dragged item goes relative to the item under the cursor.
    /// The other names are those of the WPF and Mac views for the same places.
    /// </summary>
    public enum InsertionPosition
    {
        Null,
        Before,
        After,
        Inside,

        /// <summary>
        /// The aliases below share the values above, so a switch cannot have cases for both Before
        /// and Above, and ToString may give either name.
        /// </summary>
        NoCondition = Null,
        Above = Before,
        BeforeFirst = Before,
        InsertionUpperPosition = Before,
        UnderWithoutChildren = After,
        AfterLast = After,
        InsertionTopPosition = After,
        Into = Inside,
        UnderWithChildren = Inside,
    }
}
