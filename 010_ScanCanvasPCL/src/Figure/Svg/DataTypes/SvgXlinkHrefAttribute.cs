/*
 * Reads an element's href attribute in the XLink namespace and returns null when it is absent; an
 * unprefixed href is not read.
 */
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.DataTypes {
    public static class SvgXlinkHrefAttribute {
        public static string GetValue(XElement element) {
            XNamespace xlink = "http://www.w3.org/1999/xlink";
            return element.Attribute(xlink + "href")?.Value;
        }
    }
}
