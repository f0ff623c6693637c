namespace RenveLor.Core.Services
{
    public enum ButtonStyle
    {
        /// <summary>
        /// OK and Cancel are aliases, so OK equals Postive and Cancel equals Normal.
        /// </summary>
        Postive,
        Normal,
        // the names the Mac plugin uses
        OK = Postive,
        Cancel = Normal,
    }
}
