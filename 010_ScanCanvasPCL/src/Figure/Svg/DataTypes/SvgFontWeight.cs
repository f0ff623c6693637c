/*
 * Maps an SVG font-weight string to a WinFontWeight, turning the numeric weights 100 to 900 and
 * the keywords "normal" and "bold" into their named counterparts.
 */
using ScanCanvas.Text;
using System;

namespace ScanCanvas.Figure.Svg.DataTypes
{
    public static class SvgFontWeight
    {
        public static WinFontWeight Convert(string value)
        {
            // The input is trimmed and lower-cased first, so " Bold " matches. "bolder" becomes
            // Bold and "lighter" becomes Normal without looking at any inherited weight, and any
            // unrecognized value falls back to Normal. A null value throws here.
            switch (value.Trim().ToLower())
            {
                case "100": return WinFontWeights.Thin;
                case "200": return WinFontWeights.ExtraLight;
                case "300": return WinFontWeights.Light;
                case "400": return WinFontWeights.Normal;
                case "500": return WinFontWeights.Medium;
                case "600": return WinFontWeights.SemiBold;
                case "700": return WinFontWeights.Bold;
                case "800": return WinFontWeights.ExtraBold;
                case "900": return WinFontWeights.Black;
                case "normal": return WinFontWeights.Normal;
                case "bold": return WinFontWeights.Bold;
                case "bolder": return WinFontWeights.Bold;
                case "lighter": return WinFontWeights.Normal;
                default: return WinFontWeights.Normal;
            }
        }
    }
}
