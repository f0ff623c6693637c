/*
 * Checks that the setting managers write their values to a temporary folder and that newly built
 * managers read them back. It also checks that accessory activation survives a save only for the
 * user it was stored for. The constructor registers the test environment and XML serializer with
 * CDI before any test builds a manager. Each save is waited on before a second manager reads the
 * file.
 */
using System;
using System.IO;
using System.Linq;
using RenveLor.Core.Models;
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using Xunit;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder name from
        /// the GUID and sees no other test's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "renvelor-settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            CDI.RegisterInstance<IApplicationEnvironmentService>(new TestEnvironmentService(folder));
            CDI.RegisterInstance<IXmlSerializeService>(new TestXmlSerializeService());
        }

        [Fact]
        public void ApplicationSettingsAreSavedAndLoadedBack()
        {
            var manager = new ApplicationSettingManager();
            manager.Setting.CanvasUser = "user1";
            manager.Setting.Language = "ja-JP";
            manager.Setting.Unit = Unit.inch;
            manager.Setting.ExportFolder = "/tmp/export";
            manager.Setting.RecentFiles.Add("/tmp/a.fcmx");
            manager.Setting.RecentFiles.Add("/tmp/b.fcmx");

            // Result blocks until the save ends, so the file is complete before the second manager
            // below is built.
            Assert.True(manager.SaveSettingAsync().Result);

            var loaded = new ApplicationSettingManager().Setting;
            Assert.Equal("user1", loaded.CanvasUser);
            Assert.Equal("ja-JP", loaded.Language);
            Assert.Equal(Unit.inch, loaded.Unit);
            Assert.Equal("/tmp/export", loaded.ExportFolder);
            Assert.Equal(new[] { "/tmp/a.fcmx", "/tmp/b.fcmx" }, loaded.RecentFiles.ToArray());
        }

        [Fact]
        public void ActivationIsStoredEncryptedAndReadBackForTheSameUser()
        {
            var service = new TestProtectedDataService();
            var manager = new ApplicationSettingManager();
            manager.Setting.CanvasUser = "user1";
            manager.SetAccessaryActivationInfo(service, new AccessaryActivationInfo { Sticker = true, Perforating = true }, "user1");
            // The stored flag must not be the plain text True, which shows it went through the
            // protected-data service.
            Assert.NotEqual(true.ToString(), manager.Setting.ActivatedSticker);
            manager.SaveSettingAsync().Wait();

            var info = new ApplicationSettingManager().GetAccessaryActivationInfo(service);

            Assert.True(info.Sticker);
            Assert.True(info.Perforating);
            Assert.False(info.EIT);
            Assert.False(info.Rhinestone);
        }

        [Fact]
        public void NoStoredActivationLeavesEveryFeatureOff()
        {
            // Nothing was saved in this test's folder, so there is no stored activation and every
            // flag must read as off.
            var info = new ApplicationSettingManager().GetAccessaryActivationInfo(new TestProtectedDataService());

            Assert.False(info.EIT || info.LineEmbossing || info.RegionEmbossing || info.Foiling || info.Rhinestone || info.Stamp
                || info.Sticker || info.RollFeeder || info.Perforating || info.PrintToCut || info.ScanNCutLink || info.VinylBlade);
        }

        [Fact]
        public void ActivationOfAnotherUserDoesNotCarryOver()
        {
            var service = new TestProtectedDataService();
            var manager = new ApplicationSettingManager();
            manager.Setting.CanvasUser = "user1";
            manager.SetAccessaryActivationInfo(service, new AccessaryActivationInfo { Rhinestone = true }, "user1");

            // The flags were encrypted for user1, and the test service decrypts them to an empty
            // string for any other user; the assertion expects that to read as off.
            manager.Setting.CanvasUser = "user2";

            Assert.False(manager.GetAccessaryActivationInfo(service).Rhinestone);
        }

        [Fact]
        public void ProxySettingsAreSavedAndLoadedBack()
        {
            // This test creates the folder before its save; the application setting tests do not
            // create it themselves.
            Directory.CreateDirectory(folder);
            var manager = new ProxySettingManager();
            manager.SetSetting(ProxyMode.PM_MANUAL, "proxy.example", 8080, "user", "pass");

            // This manager's save returns a bool directly, so no Result is needed.
            Assert.True(manager.SaveSettingAsync());

            var loaded = new ProxySettingManager().Setting;
            Assert.Equal(ProxyMode.PM_MANUAL, loaded.ProxyType);
            Assert.Equal("proxy.example", loaded.ProxyAddress);
            Assert.Equal(8080, loaded.ProxyPort);
            Assert.Equal("user", loaded.ProxyUser);
        }
    }
}
