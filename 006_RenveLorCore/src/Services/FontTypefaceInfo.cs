/*
 * Describes one typeface: untyped weight and style objects, bold and italic simulation flags, and
 * display and face names.
 */
namespace RenveLor.Core.Services
{
    public class FontTypefaceInfo
    {
        public object FontWeight { get; set; }
        public object FontStyle { get; set; }
        public string DisplayName { get; set; }
        public bool isBoldSimulated { get; set; }
        public bool isItalicSimulated { get; set; }
        public string FaceName { get; set; }
    }
}
