// Plain stand-in for GoogleAnalyticsTracker.Core (not served here): the members the Mac programs' GoogleAnalyticsService calls; it sends nothing.
using System.Collections.Generic;
using System.Threading.Tasks;
using GoogleAnalyticsTracker.Core.Interface;
using GoogleAnalyticsTracker.Core.TrackerParameters;

namespace GoogleAnalyticsTracker.Core.Interface
{
    public interface ITrackerEnvironment
    {
        string OsPlatform { get; set; }
        string OsVersion { get; set; }
        string OsVersionString { get; set; }
    }
}

namespace GoogleAnalyticsTracker.Core.TrackerParameters
{
    public abstract class GeneralParameters
    {
        public string ClientId { get; set; }
        public string ScreenResolution { get; set; }
        public string ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public IDictionary<int, string> CustomDimensions { get; } = new Dictionary<int, string>();

        public void SetCustomDimensions(IDictionary<int, string> customDimensions)
        {
            foreach (var dimension in customDimensions)
            {
                CustomDimensions[dimension.Key] = dimension.Value;
            }
        }
    }

    public class EventTracking : GeneralParameters
    {
        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public long? Value { get; set; }
    }

    public class ScreenviewTracking : GeneralParameters
    {
        public string ScreenName { get; set; }
    }

    public class ExceptionTracking : GeneralParameters
    {
        public string Description { get; set; }
        public bool IsFatal { get; set; }
    }
}

namespace GoogleAnalyticsTracker.Core
{
    /// <summary>
    /// This stub's result is empty, unlike the library's result, which reports whether the request
    /// succeeded.
    /// </summary>
    public class TrackingResult
    {
    }

    public class TrackerBase
    {
        /// <summary>
        /// Both arguments are discarded here, whereas the library's tracker keeps the tracking
        /// account and environment for the hits it sends.
        /// </summary>
        public TrackerBase(string trackingAccount, ITrackerEnvironment trackerEnvironment)
        {
        }

        public string UserAgent { get; set; }

        // nothing leaves the machine
        public Task<TrackingResult> TrackAsync(GeneralParameters parameters)
        {
            return Task.FromResult(new TrackingResult());
        }
    }
}
