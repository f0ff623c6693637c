// Stands in for MvvmCross's Mac platform (not served here): the one Setup of the program, initialized once.
using System;
using AppKit;
using MvvmCross.Mac.Platform;
using MvvmCross.Mac.Views.Presenters;

namespace MvvmCross.Platforms.Mac.Core
{
    public class MvxMacSetupSingleton
    {
        private static MvxMacSetupSingleton instance;
        private readonly MvxMacSetup setup;
        private bool initialized;

        internal static Type SetupType { get; set; }

        private MvxMacSetupSingleton(MvxMacSetup setup)
        {
            this.setup = setup;
        }

        public static MvxMacSetupSingleton EnsureSingletonAvailable(INSApplicationDelegate applicationDelegate, IMvxMacViewPresenter presenter)
        {
            // MvvmCross's setup singleton takes a lock here, while this stub has none; later calls
            // ignore their arguments and return the first instance.
            if (instance == null)
            {
                var setup = (MvxMacSetup)Activator.CreateInstance(SetupType, true);
                setup.PlatformInitialize(applicationDelegate, presenter);
                instance = new MvxMacSetupSingleton(setup);
            }
            return instance;
        }

        public void EnsureInitialized()
        {
            if (!initialized)
            {
                initialized = true;
                setup.Initialize();
            }
        }
    }
}
