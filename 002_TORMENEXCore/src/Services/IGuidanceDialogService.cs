namespace TORMENEX.Core.Services
{
    /// <summary>
    /// Implementations show the guidance window; nothing is returned.
    /// </summary>
    public interface IGuidanceDialogService
    {
        void ShowWindow();
    }
}
