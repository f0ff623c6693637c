// Stands in for MvvmCross's Mac platform (not served here): base of the programs' AppDelegate.
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace MvvmCross.Mac.Platform
{
    public class MvxApplicationDelegate : NSApplicationDelegate
    {
        protected virtual void RunAppStart(object hint = null)
        {
            IMvxAppStart start;
            if (Mvx.IoCProvider.TryResolve(out start))
            {
                start.Start(hint);
            }
        }
    }
}
