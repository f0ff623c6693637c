/*
 * Builds the real AppDelegate in the test process and checks that its AwakeFromNib registers Mac
 * implementations for the service interfaces the core resolves through the static CDI container.
 * Because that container is static, the resolutions after AwakeFromNib see whatever it registered.
 */
using System.Globalization;
using System.IO;
using AppKit;
using RenveLor.Core;
using RenveLor.Core.Services;
using Xunit;

namespace RenveLor.Mac.Tests
{
    public class ServiceRegistrationTests
    {
        [Fact]
        public void TheAppDelegatesOwnRegistrationResolvesTheServicesTheCoreAsksFor()
        {
            // The en-US culture and a fresh temporary working directory are set first, so any
            // culture-dependent or relative-path work during registration behaves the same on
            // every run.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            // The shared application gets an empty main menu before AwakeFromNib runs.
            NSApplication.SharedApplication.MainMenu = new NSMenu();

            new AppDelegate().AwakeFromNib();

            // Each assertion checks the concrete type behind one interface, not just that some
            // registration exists.
            Assert.IsType<RenveLor.Mac.Services.LoginService>(CDI.Resolve<ILoginService>());
            Assert.IsType<RenveLor.Mac.Services.FileService>(CDI.Resolve<IFileService>());
            Assert.IsType<RenveLor.Mac.Services.MessageDialogService>(CDI.Resolve<IMessageDialogService>());
            Assert.IsType<RenveLor.Mac.Services.BaseDialogService>(CDI.Resolve<IBaseDialogService>());
            // The proxy dialog service comes from the plugin's Mac assembly, not from
            // RenveLor.Mac.
            Assert.IsType<RenveLor.Plugin.Mac.Services.ProxyDialogService>(CDI.Resolve<IProxyDialogService>());
        }
    }
}
