// Stands in for MvvmCross's Mac platform (not served here): presentation in a window (the default).
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Mac.Presenters.Attributes
{
    public class MvxWindowPresentationAttribute : MvxBasePresentationAttribute
    {
    }
}
