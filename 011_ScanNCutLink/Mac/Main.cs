using AppKit;

namespace RenveLor.Plugin.Mac
{
    // the plugin's start, as the main program's Main.cs
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
