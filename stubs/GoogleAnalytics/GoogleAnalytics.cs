// Plain stand-in for the Google Analytics SDK (GoogleAnalytics.Core; not served here): the tracker keeps its settings and sends nothing.
namespace GoogleAnalytics.Core
{
    public class Dimensions
    {
        public Dimensions(int width, int height)
        {
        }
    }

    public class PlatformInfoProvider
    {
        public string AnonymousClientId { get; set; }

        public Dimensions ScreenResolution { get; set; }
    }

    public class TrackerManager
    {
        public TrackerManager(PlatformInfoProvider platformInfoProvider)
        {
        }

        public Tracker GetTracker(string propertyId)
        {
            // The property id is dropped here; the SDK's GetTracker makes a tracker bound to the
            // id it is given.
            return new Tracker();
        }
    }

    public class Tracker
    {
        public string AppId { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public string UserAgentOverride { get; set; }

        public void SendEvent(string category, string action, string label, long value)
        {
        }

        public void SendView(string screenName)
        {
        }

        public void SendException(string description, bool isFatal)
        {
        }
    }
}
