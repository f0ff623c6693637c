/*
 * Registers the Messenger plugin's loader with the MvvmCross plugin bootstrap by deriving from the
 * generic bootstrap action.
 */
using AppKit;
using Foundation;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Plugins;

namespace RenveLor.Plugin.Mac.Bootstrap
{
    public class MessengerPluginBootstrap
        : MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
    {
        public MessengerPluginBootstrap()
        {
            
        }
    }
}
