/*
 * Formats a key into a pack URI for a XAML image; for example, key Common/ic_edit ends in
 * Image/Common/ic_edit.xaml.
 */
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class PathService : IPathService
    {
        private const string imagePath = "pack://application:,,,/Resources/Image/{0}.xaml";

        public string GetImagePath(string key)
        {
            return string.Format(imagePath, key);
        }
    }
}
