// Stands in for MvvmCross's Mac platform (not served here): AppDelegate base that names its Setup and App.
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Platform;

namespace MvvmCross.Platforms.Mac.Core
{
    public class MvxApplicationDelegate<TMvxMacSetup, TApplication> : MvxApplicationDelegate
        where TMvxMacSetup : MvxMacSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        public MvxApplicationDelegate()
        {
            MvxMacSetupSingleton.SetupType = typeof(TMvxMacSetup);
        }
    }
}
