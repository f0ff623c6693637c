// Stands in for MvvmCross's Mac platform (not served here): Setup that creates the given App.
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Platform;

namespace MvvmCross.Platforms.Mac.Core
{
    public class MvxMacSetup<TApplication> : MvxMacSetup
        where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp()
        {
            return new TApplication();
        }
    }
}
