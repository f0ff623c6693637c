// Stands in for MvvmCross (not served here): a plugin's loader registers the plugin's services.
namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }
}
