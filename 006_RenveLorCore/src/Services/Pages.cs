namespace RenveLor.Core.Services
{
    /// <summary>
    /// INavigationService.MoveTo の遷移先
    /// </summary>
    public enum Pages
    {
        /// <summary>
        /// The only value, so Main is also the enum's default.
        /// </summary>
        Main,
    }
}
