// Stands in for MvvmCross's Messenger plugin (not served here): registers the messenger once.
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            if (!Mvx.IoCProvider.CanResolve(typeof(IMvxMessenger)))
            {
                Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            }
        }
    }
}
