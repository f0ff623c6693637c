using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Messenger;

namespace RenveLor.Mac.Bootstrap
{
    /// <summary>
    /// MvvmCross boot strap plugin.
    /// </summary>
    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
