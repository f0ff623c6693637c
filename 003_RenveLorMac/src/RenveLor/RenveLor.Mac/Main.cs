/*
 * Boots the macOS app: NSApplication.Init must run before Main starts the event loop.
 */
using AppKit;
using RenveLor.Mac.Views;

namespace RenveLor.Mac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
