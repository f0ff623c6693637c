/*
 * Sends analytics events, screen views and exceptions through one lazily created Google Analytics
 * tracker shared by all instances. The first read of the Tracker property runs Setup. Setup builds
 * the tracker from the device UUID setting and the virtual screen size, then fills in the app
 * identity, the version from the environment service, and a browser-style user agent carrying the
 * Windows version read over WMI. The OS version and screen size lookups return null on any error
 * instead of throwing.
 */
using GoogleAnalytics.Core;
using System;
using System.Management;
using System.Reflection;
using System.Windows;
using RenveLor.Core;
using RenveLor.Core.Models;

namespace RenveLor.Plugin.Wpf.Services
{
    public class GoogleAnalyticsService : RenveLor.Core.Services.GoogleAnalyticsServiceBase
    {
        /// <summary>
        /// The field is static, so one tracker serves every instance; it stays null until its first
        /// access.
        /// </summary>
        private static Tracker tracker;

        private const string AppID = "com.example.ScanNCutLink";

        private static Tracker Tracker
        {
            get
            {
                if (tracker == null)
                {
                    Setup();
                }
                return tracker;
            }
        }

        private static void Setup()
        {
            var trackManager = new TrackerManager(new PlatformInfoProvider()
            {
                AnonymousClientId = DeviceUUIDSettingManager.Instance.Setting.DeviceUUID,
                ScreenResolution = GetScreenSize(),
            });

            var assembly = Assembly.GetExecutingAssembly();
            // Google Analyticsは初期化多重実行がだめみたい。
            tracker = trackManager.GetTracker(RenveLor.Core.Services.GoogleAnalyticsConsts.TrackingID);
            tracker.AppId = AppID;
            tracker.AppName = assembly.GetName().Name;
            tracker.AppVersion = CDI.Resolve<RenveLor.Core.Services.IApplicationEnvironmentService>().GetAppVersionString();

            var osVersion = GetOSVersion();
            // When the WMI lookup fails, no user agent override is set.
            if (osVersion != null)
            {
                // For example, a version string of 10.0.19045 yields "Mozilla/5.0 (Windows NT
                // 10.0)".
                tracker.UserAgentOverride =
                    $"Mozilla/5.0 (Windows NT {osVersion.Item1}.{osVersion.Item2})";
            }
        }

        public override void InnerTrackEvent(string category, string action, string label, int value = 1)
        {
            Tracker.SendEvent(category, action, label, value);
        }

        public override void InnerTrackView(string view)
        {
            Tracker.SendView(view);
        }

        public override void InnerTrackException(string description, bool isFatal = false)
        {
            Tracker.SendException(description, isFatal);
        }

        private static Tuple<string, string> GetOSVersion()
        {
            try
            {
                string version = string.Empty;
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
                // If several operating system objects come back, the last one's version is kept.
                // If none come back, the empty string makes the index 1 lookup below throw, and
                // the method returns null.
                foreach (ManagementBaseObject wmi in searcher.Get())
                {
                    version = wmi["Version"].ToString();
                }

                string major = version.Split('.')[0];
                string minor = version.Split('.')[1];

                return new Tuple<string, string>(major, minor);
            }
            catch
            {
                return null;
            }
        }

        private static Dimensions GetScreenSize()
        {
            try
            {
                var width = System.Windows.SystemParameters.VirtualScreenWidth;
                var height = System.Windows.SystemParameters.VirtualScreenHeight;

                // The virtual screen spans all monitors and is measured in device-independent
                // units; the int cast truncates any fraction.
                return new Dimensions((int)width, (int)height);
            }
            catch
            {
                return null;
            }
        }
    }
}
