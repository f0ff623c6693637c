// Stands in for MvvmCross (not served here): bootstrap class that loads a plugin when Setup runs it.
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Plugins
{
    public class MvxPluginBootstrapAction<TPluginLoader> : IMvxBootstrapAction
        where TPluginLoader : IMvxPluginLoader, new()
    {
        public virtual void Run()
        {
            new TPluginLoader().EnsureLoaded();
        }
    }
}
