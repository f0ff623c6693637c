/*
 * Sends analytics hits to Google Analytics from the Mac app. GoogleAnalyticsService overrides the
 * base service's three Inner hooks and forwards each one to a single static Tracker, which the
 * Tracker property builds lazily through Setup. Setup stores device and app identity on the
 * tracker: client ID, user agent, screen size, bundle ID, name and version. Tracker then copies
 * these into every event, screen-view and exception parameter object before passing it to
 * TrackerBase.TrackAsync. TrackerEnvironment reports OS details read live from NSProcessInfo and
 * ignores any assignment.
 */
using System;
using RenveLor.Core.Services;
using GoogleAnalyticsTracker.Core;
using GoogleAnalyticsTracker.Core.Interface;
using Foundation;
using AppKit;

namespace RenveLor.Plugin.Mac.Services
{
    #region GoogleAnalyticsService

    public class GoogleAnalyticsService : GoogleAnalyticsServiceBase
    {
        #region static
        /// <summary>
        /// Shared by all service instances; it stays null until the Tracker property or an explicit
        /// Setup call builds it.
        /// </summary>
        private static Tracker tracker = null;

        private static Tracker Tracker
        {
            get
            {
                // Lazy creation: the first tracking call pays for Setup, and every later call
                // reuses the same tracker.
                if (tracker == null)
                {
                    Setup();
                }

                return tracker;
            }
        }

        /// <summary>
        /// Calling this again replaces the tracker with a new one and rereads every identity value.
        /// </summary>
        public static void Setup()
        {
			tracker = new Tracker(GoogleAnalyticsConsts.TrackingID, new TrackerEnvironment());
			
			var macVersion = NSProcessInfo.ProcessInfo.OperatingSystemVersion;
			// For example, OS version 10.15.7 gives a user agent ending in "Mac OS X 10.15.7)".
			tracker.UserAgent = string.Format("Mozilla/5.0 (Macintosh; Mac OS X {0}.{1}.{2})", macVersion.Major, macVersion.Minor, macVersion.PatchVersion);
			
			// The client ID comes from the stored device UUID setting, so all hits from this
			// tracker carry that ID.
			tracker.ClientID = Core.Models.DeviceUUIDSettingManager.Instance.Setting.DeviceUUID;
            var screenRect = NSScreen.MainScreen.Frame;
			// Uses the main screen's frame size in points; a 1440 by 900 frame gives "1440x900".
			tracker.ScreenResolution = string.Format ("{0}x{1}", screenRect.Width, screenRect.Height);
			
			var dictionary = NSBundle.MainBundle.InfoDictionary;
            tracker.AppID = NSBundle.MainBundle.BundleIdentifier;
            tracker.AppName = ((NSString)dictionary ["CFBundleName"]).ToString ();
			tracker.AppVersion = ((NSString)dictionary ["CFBundleShortVersionString"]).ToString ();
        }
        #endregion

        /// <summary>
        /// Each override starts the async track call and returns without awaiting the task, so
        /// callers neither wait for nor see the TrackingResult.
        /// </summary>
        public override void InnerTrackEvent(string category, string action, string label, int value = 1)
        {
			Tracker.TrackEventAsync (category, action, label, 1);
        }

        public override void InnerTrackView(string view)
        {
			Tracker.TrackPageViewAsync (view);
        }

		public override void InnerTrackException (string description, bool isFatal = false)
		{
			Tracker.TrackExceptionAsync (description, isFatal);
		}
    }


    /// <summary>
    /// Supplies OS values to TrackerBase. Each getter reads NSProcessInfo on every access, and each
    /// setter discards what is assigned.
    /// </summary>
    internal class TrackerEnvironment : GoogleAnalyticsTracker.Core.Interface.ITrackerEnvironment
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

    internal class Tracker : TrackerBase
    {
        public Tracker(string trackingAccount, ITrackerEnvironment trackerEnvironment) : base(trackingAccount, trackerEnvironment)
        {
            ;
        }

        #region プロパティ

        /// <summary>
        /// Setup sets these five properties, and every parameter object below copies them; if Setup
        /// has not set them, the copied values are null.
        /// </summary>
        public string ClientID { get; set; }

        public string ScreenResolution { get; set; }

        public string AppID { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        #endregion プロパティ

        public System.Threading.Tasks.Task<TrackingResult> TrackEventAsync(string category, string action, string label, int value = 1)
        {
            var parameters = new GoogleAnalyticsTracker.Core.TrackerParameters.EventTracking
            {
                Category = category,
                Action = action,
                Label = label,
                Value = value,
                ClientId = ClientID,
                ScreenResolution = ScreenResolution,
                ApplicationId = AppID,
                ApplicationName = AppName,
                ApplicationVersion = AppVersion
            };
            // TrackAsync, inherited from TrackerBase, sends the filled parameter object and yields
            // its TrackingResult.
            return TrackAsync(parameters);
        }

        public System.Threading.Tasks.Task<TrackingResult> TrackPageViewAsync(string view)
        {
            var parameters = new GoogleAnalyticsTracker.Core.TrackerParameters.ScreenviewTracking
            {
                ScreenName = view,
                ClientId = ClientID,
                ScreenResolution = ScreenResolution,
                ApplicationId = AppID,
                ApplicationName = AppName,
                ApplicationVersion = AppVersion
            };
            return TrackAsync(parameters);
        }

        public System.Threading.Tasks.Task<TrackingResult> TrackExceptionAsync(string description, bool isFatal)
        {
            var parameters = new GoogleAnalyticsTracker.Core.TrackerParameters.ExceptionTracking()
            {
                Description = description,
                IsFatal = isFatal,
                ClientId = ClientID,
                ScreenResolution = ScreenResolution,
                ApplicationId = AppID,
                ApplicationName = AppName,
                ApplicationVersion = AppVersion
            };
            return TrackAsync(parameters);
        }
    }

    #endregion
}
