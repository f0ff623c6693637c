namespace RenveLor.Core.Models
{
    /// <summary>Used to specify the export mode in the export dialog. </summary>
    public enum PDFExportMode
    {
        /// <summary>Everything is exported</summary>
        All,
        /// <summary>Only image layers of type raster are exported</summary>
        ImageOnly,
        /// <summary>
        /// An alias with the same value as ImageOnly, so both names compare equal.
        /// </summary>
        N4OrOver = ImageOnly,
    }
}
