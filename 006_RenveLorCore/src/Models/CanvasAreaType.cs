namespace RenveLor.Core.Models
{
    /// <summary>Enum value to represent the mat size  </summary>
    public enum CanvasAreaType
    {
        /// <summary>
        /// Later members number on from 0 in declaration order, so reordering changes their values.
        /// </summary>
        Inch12 = 0,
        Inch24,
        A4,
        Letter,
        PostCard,
        A3,
        Ledger,
        Free,
        RollFeeder,    
    }

    /// <summary>Enum value to represent the mat direction </summary>
    public enum CanvasAreaDirection
    {
        Portrait,
        Landscape,
    }
}
