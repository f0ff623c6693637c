/*
 * Sends usage analytics through the GoogleAnalyticsTracker library. GoogleAnalyticsService is the
 * entry point the app uses, and each of its calls goes to one static Tracker. That Tracker is
 * built lazily on first use, filled once with client, screen, app and OS details, and then reused.
 * For each event, screen-view or exception hit, Tracker copies those details and its stored custom
 * dimensions into the parameters before handing them to the base class's TrackAsync.
 * TrackerEnvironment supplies the OS strings.
 */
using System;
using System.Collections.Generic;
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using CoreGraphics;
using Foundation;
using GoogleAnalyticsTracker.Core.Interface;

namespace RenveLor.Mac.Services
{
    class GoogleAnalyticsService : IGoogleAnalyticsService
    {
        /// <summary>
        /// Static, so it is shared by every GoogleAnalyticsService instance, and the details and
        /// custom dimensions set on it persist across all of them.
        /// </summary>
        static Tracker tracker;
        static Tracker Tracker
        {
            get
            {
                // Setup runs only while the field is null, so later calls reuse the same tracker;
                // calling Setup directly again replaces it and drops any custom dimensions set
                // earlier.
                if (tracker == null)
                {
                    Setup();
                }
                return tracker;
            }
        }

        #region initialize
        public static void Setup()
        {
            tracker = new Tracker(GoogleAnalyticsConsts.TrackingID, new TrackerEnvironment());
            var version = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
            // Built from the OS version parts; for example, version 10.15.7 yields "Mac OS X
            // 10.15.7" inside the agent string.
            tracker.UserAgent = $"Mozilla/5.0 (Macintosh; Mac OS X {version.Major}.{version.Minor}.{version.PatchVersion})";
            // The client ID comes from the device UUID setting, so hits carry that value as their
            // client identity.
            tracker.ClientID = DeviceUUIDSettingManager.Instance.Setting.DeviceUUID;
            CGRect mainFrame = NSScreen.MainScreen.Frame;
            // Uses the main screen's frame size, giving a string such as "1440x900".
            tracker.ScreenResolution = $"{mainFrame.Width}x{mainFrame.Height}";
            var dic = NSBundle.MainBundle.InfoDictionary;
            tracker.AppID = NSBundle.MainBundle.BundleIdentifier;
            tracker.AppName = dic["CFBundleName"].ToString();
            tracker.AppVersion = dic["CFBundleShortVersionString"].ToString();
            // Dimension 1 is preset to the CanvasUser setting as read at this moment; a later
            // SetCustomDimension call with index 1 overwrites it.
            tracker.SetCustomDimension(1, ApplicationSettingManager.Instance.Setting.CanvasUser);
        }
        #endregion

        #region IGoogleAnalyticsService
        public void TrackEvent(string category, string action, string label, int value=1)
        {
            Tracker.TrackEventAsync(category, action, label, 1);
        }

        public void TrackView(string view)
        {
            Tracker.TrackPageViewAsync(view);
        }

        public void TrackException(string description, bool isFatal=false)
        {
            Tracker.TrackExceptionAsync(description, isFatal);
        }

        public void SetCustomDimension(int index, string value)
        {
            Tracker.SetCustomDimension(index, value);
        }
        #endregion
    }

    #region Tracker Environment for Mac
    /// <summary>
    /// Gives the tracker base its OS details; the setters discard assignments, so the version
    /// values are read from NSProcessInfo each time and the platform name stays constant.
    /// </summary>
    class TrackerEnvironment : ITrackerEnvironment
    {
        public string OsPlatform
        {
            get { return "Macintosh"; }
            set { }
        }

        public string OsVersion
        {
            get { return NSProcessInfo.ProcessInfo.OperatingSystemVersion.ToString(); }
            set { }
        }

        public string OsVersionString
        {
            get { return NSProcessInfo.ProcessInfo.OperatingSystemVersionString; }
            set { }
        }
    }
    #endregion

    #region Tracker
    class Tracker : GoogleAnalyticsTracker.Core.TrackerBase
    {
        /// <summary>
        /// Keyed by dimension index; setting an index again replaces the earlier value, and the
        /// whole map is attached to every hit built afterwards.
        /// </summary>
        Dictionary<int, string> customDimensions = new Dictionary<int, string>();

        public Tracker(string trackingAccount, ITrackerEnvironment trackerEnvironment) : base(trackingAccount, trackerEnvironment)
        {
        }

        public string ClientID { get; set; }

        public string ScreenResolution { get; set; }

        public string AppID { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public System.Threading.Tasks.Task<GoogleAnalyticsTracker.Core.TrackingResult> TrackEventAsync(string category, string action, string label, int value = 1)
        {
            var parameter = new GoogleAnalyticsTracker.Core.TrackerParameters.EventTracking()
            {
                Category = category,
                Action = action,
                Label = label,
                Value = value
            };
            // Event and exception hits get the common app fields by assignment after the
            // initializer, while the screen-view hit sets the same fields inside its initializer.
            parameter.ClientId = ClientID;
            parameter.ScreenResolution = ScreenResolution;
            parameter.ApplicationId = AppID;
            parameter.ApplicationName = AppName;
            parameter.ApplicationVersion = AppVersion;

            parameter.SetCustomDimensions(customDimensions);

            return TrackAsync(parameter);
        }

        public System.Threading.Tasks.Task<GoogleAnalyticsTracker.Core.TrackingResult> TrackPageViewAsync(string view)
        {
            var parameter = new GoogleAnalyticsTracker.Core.TrackerParameters.ScreenviewTracking()
            {
                ScreenName = view,
                ClientId = ClientID,
                ScreenResolution = ScreenResolution,
                ApplicationId = AppID,
                ApplicationName = AppName,
                ApplicationVersion = AppVersion
            };

            parameter.SetCustomDimensions(customDimensions);

            return TrackAsync(parameter);
        }

        public System.Threading.Tasks.Task<GoogleAnalyticsTracker.Core.TrackingResult> TrackExceptionAsync(string description, bool isFatal)
        {
            var parameter = new GoogleAnalyticsTracker.Core.TrackerParameters.ExceptionTracking()
            {
                Description = description,
                IsFatal = isFatal
            };
            parameter.ClientId = ClientID;
            parameter.ScreenResolution = ScreenResolution;
            parameter.ApplicationId = AppID;
            parameter.ApplicationName = AppName;
            parameter.ApplicationVersion = AppVersion;

            parameter.SetCustomDimensions(customDimensions);

            return TrackAsync(parameter);
        }

        public void SetCustomDimension(int index, string value)
        {
            customDimensions[index] = value;
        }
    }
    #endregion
}
