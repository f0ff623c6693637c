/*
 * Empty bootstrap type whose base class loads the Messenger plugin's PluginLoader.
 */
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform.Plugins;

namespace RenveLor.Plugin.Wpf.Bootstrap
{
    public class MessengerPluginBootstrap
        : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
