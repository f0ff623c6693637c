/*
 * Recognises CSS-style rgb() and rgba() colour functions and decodes them into a packed ARGB
 * number; both integer and percentage forms are accepted, with comma or space separators. Input is
 * trimmed and lower-cased, then tested against eight regular expressions. Parse picks the decoder
 * for the first family that matches. Each decoder re-runs its comma pattern, falls back to the
 * space pattern, and reads the captured numbers. Channel values are clamped rather than rejected,
 * so out-of-range numbers still produce a colour.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ScanCanvas.Figure.Svg.Color {
    //入力値である文字列例
    //rgb(200,100,150)
    //rgb(80%,70%,90%)
    //rgba(200,100,100,0.6)
    //rgba(80%,70%,90%,0.6)
    public static class Rgb {
        /// <summary>
        /// The patterns are not anchored, so a match anywhere in the text is enough: "fill
        /// rgb(1,2,3)" matches. Each pattern captures red, green and blue as groups 1 to 3, and the
        /// rgba forms capture alpha as group 4.
        /// </summary>
        private const string PatternIntComma = @"rgb\(\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)\s*\)";
        private const string PatternIntSpace = @"rgb\(\s*(\d+)\s+(\d+)\s+(\d+)\s*\)";
        private const string PatternIntAlphaComma = @"rgba\(\s*(\d+)\s*,\s*(\d+)\s*,\s*(\d+)\s*\,\s*([\d\.]+)\s*\)";
        private const string PatternIntAlphaSpace = @"rgba\(\s*(\d+)\s+(\d+)\s+(\d+)\s+([\d\.]+)\s*\)";
        private const string PatternPercentComma = @"rgb\(\s*([\d\.]+)\s*\%\s*,\s*([\d\.]+)\s*\%\s*,\s*([\d\.]+)\s*\%\s*\)";
        private const string PatternPercentSpace = @"rgb\(\s*([\d\.]+)\s*\%\s+([\d\.]+)\s*\%\s+([\d\.]+)\s*\%\s*\)";
        private const string PatternPercentAlphaComma = @"rgba\(\s*([\d\.]+)\s*\%\s*,\s*([\d\.]+)\s*\%\s*,\s*([\d\.]+)\s*\%\s*,\s*([\d\.]+)\s*\)";
        private const string PatternPercentAlphaSpace = @"rgba\(\s*([\d\.]+)\s*\%\s+([\d\.]+)\s*\%\s+([\d\.]+)\s*\%\s*([\d\.]+)\s*\)";

        /// <summary>
        /// The value must not be null, since Trim is called on it. The method returns true when any
        /// of the eight forms matches.
        /// </summary>
        public static bool IsFunction(string value) {
            var val = value.Trim().ToLower();

            return IsFunctionIntegerCommaVersion(val) ||
                   IsFunctionIntegerSpaceVersion(val) ||
                   IsFunctionPercentCommaVersion(val) ||
                   IsFunctionPercentSpaceVersion(val) ||
                   IsFunctionIntegerAlphaCommaVersion(val) ||
                   IsFunctionIntegerAlphaSpaceVersion(val) ||
                   IsFunctionPercentAlphaCommaVersion(val) ||
                   IsFunctionPercentAlphaSpaceVersion(val);
        }
        private static bool IsFunctionIntegerCommaVersion(string value) {
            return Regex.IsMatch(value, PatternIntComma);
        }
        private static bool IsFunctionIntegerSpaceVersion(string value) {
            return Regex.IsMatch(value, PatternIntSpace);
        }
        private static bool IsFunctionIntegerAlphaCommaVersion(string value) {
            return Regex.IsMatch(value, PatternIntAlphaComma);
        }
        private static bool IsFunctionIntegerAlphaSpaceVersion(string value) {
            return Regex.IsMatch(value, PatternIntAlphaSpace);
        }
        private static bool IsFunctionPercentCommaVersion(string value) {
            return Regex.IsMatch(value, PatternPercentComma);
        }
        private static bool IsFunctionPercentSpaceVersion(string value) {
            return Regex.IsMatch(value, PatternPercentSpace);
        }
        private static bool IsFunctionPercentAlphaCommaVersion(string value) {
            return Regex.IsMatch(value, PatternPercentAlphaComma);
        }
        private static bool IsFunctionPercentAlphaSpaceVersion(string value) {
            return Regex.IsMatch(value, PatternPercentAlphaSpace);
        }

        /// <summary>
        /// Integer forms are tested before percentage forms. The "rgb(" patterns cannot match
        /// "rgba(" text because they require "(" straight after "rgb". On a match, result receives
        /// the packed colour and true is returned; otherwise result is left unchanged and false is
        /// returned.
        /// </summary>
        public static bool Parse(string value, ref long result) {
            var val = value.Trim().ToLower();
            // Integer
            if (IsFunctionIntegerCommaVersion(val) || IsFunctionIntegerSpaceVersion(val)) {
                return ParseIntegerVersion(val, ref result);
            }
            if (IsFunctionIntegerAlphaCommaVersion(val) || IsFunctionIntegerAlphaSpaceVersion(val)) {
                return ParseIntegerAlphaVersion(val, ref result);
            }
            // Percentage
            if (IsFunctionPercentCommaVersion(val)||IsFunctionPercentSpaceVersion(val)) {
                return ParsePercentVersion(val, ref result);
            }
            if (IsFunctionPercentAlphaCommaVersion(val) || IsFunctionPercentAlphaSpaceVersion(val)) {
                return ParsePercentAlphaVersion(val, ref result);
            }
            return false;
        }
        /// <summary>
        /// Returns defaultValue when the text is not an int, which includes digit strings too long
        /// for int. Other values are clamped into [min, max], so "300" gives 255.
        /// </summary>
        private static byte TryParseInt(string value, byte defaultValue, byte min, byte max) {
            int result;
            if (!int.TryParse(value, out result)) {
                return defaultValue;
            }
            if (min > result) {
                result = min;
            }
            if (max < result) {
                result = max;
            }
            return (byte)result;
        }

        /// <summary>
        /// Packs the channels as 0xFFRRGGBB, so 200, 100, 150 gives 0xFFC86496. An alpha of exactly
        /// 0 yields 0; any other alpha gives the same 0xFF top byte.
        /// </summary>
        private static long ConvertColor(long r, long g, long b, double a = 1.0) {
            if (a == 0) {
                return 0;
            }
            return 0xFF000000 | (r << 16) | (g << 8) | b;
        }

        /// <summary>
        /// Tries the comma pattern first, then the space pattern. Channels that cannot be read
        /// become 0.
        /// </summary>
        private static bool ParseIntegerVersion(string value, ref long result) {
            var match = Regex.Match(value, PatternIntComma);
            if (!match.Success) {
                match = Regex.Match(value, PatternIntSpace);
                if (!match.Success) {
                    return false;
                }
            }
            var r = TryParseInt(match.Groups[1].Value, 0, 0, 255);
            var g = TryParseInt(match.Groups[2].Value, 0, 0, 255);
            var b = TryParseInt(match.Groups[3].Value, 0, 0, 255);
            result = ConvertColor(r, g, b);
            return true;
        }
        private static bool ParseIntegerAlphaVersion(string value, ref long result) {
            var match = Regex.Match(value, PatternIntAlphaComma);
            if (!match.Success) {
                match = Regex.Match(value, PatternIntAlphaSpace);
                if (!match.Success) {
                    return false;
                }
            }
            var r = TryParseInt(match.Groups[1].Value, 0, 0, 255);
            var g = TryParseInt(match.Groups[2].Value, 0, 0, 255);
            var b = TryParseInt(match.Groups[3].Value, 0, 0, 255);
            // Alpha defaults to 1.0 when unreadable and is clamped to [0, 1], so "1.5" counts as
            // 1.
            var a = TryParseDouble(match.Groups[4].Value, 1.0, 0.0, 1.0);
            result = ConvertColor(r, g, b, a);
            return true;
        }
        /// <summary>
        /// Parses with the invariant culture, so "." is always the decimal separator, then clamps
        /// into [min, max]. Text such as "1.2.3" fails and yields defaultValue.
        /// </summary>
        private static double TryParseDouble(string value, double defaultValue, double min, double max) {
            double result;
            if (!double.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result)) {
                return defaultValue;
            }
            if (min > result) {
                result = min;
            }
            if (max < result) {
                result = max;
            }
            return result;
        }
        private static bool ParsePercentVersion(string value, ref long result) {
            var match = Regex.Match(value, PatternPercentComma);
            if (!match.Success) {
                match = Regex.Match(value, PatternPercentSpace);
                if (!match.Success) {
                    return false;
                }
            }
            var r = TryParseDouble(match.Groups[1].Value, 0.0, 0.0, 100.0);
            var g = TryParseDouble(match.Groups[2].Value, 0.0, 0.0, 100.0);
            var b = TryParseDouble(match.Groups[3].Value, 0.0, 0.0, 100.0);

            // Percentages map to 0..255 through Math.Round, which rounds halves to even. For 80%,
            // 70% and 90% this gives 204, 178.5 rounded to 178, and 229.5 rounded to 230, packed
            // as 0xFFCCB2E6.
            long rl = (long)Math.Round(255 * r / 100.0);
            long gl = (long)Math.Round(255 * g / 100.0);
            long bl = (long)Math.Round(255 * b / 100.0);
            result = ConvertColor(rl, gl, bl);
            return true;
        }
        /// <summary>
        /// Works like the percentage decoder, with a fourth group for alpha that is clamped to [0,
        /// 1] and defaults to 1.0.
        /// </summary>
        private static bool ParsePercentAlphaVersion(string value, ref long result) {
            var match = Regex.Match(value, PatternPercentAlphaComma);
            if (!match.Success) {
                match = Regex.Match(value, PatternPercentAlphaSpace);
                if (!match.Success) {
                    return false;
                }
            }
            var r = TryParseDouble(match.Groups[1].Value, 0.0, 0.0, 100.0);
            var g = TryParseDouble(match.Groups[2].Value, 0.0, 0.0, 100.0);
            var b = TryParseDouble(match.Groups[3].Value, 0.0, 0.0, 100.0);
            var a = TryParseDouble(match.Groups[4].Value, 1.0, 0.0, 1.0);
            var rl = (long)Math.Round(255 * r / 100.0);
            var gl = (long)Math.Round(255 * g / 100.0);
            var bl = (long)Math.Round(255 * b / 100.0);
            result = ConvertColor(rl, gl, bl, a);
            return true;
        }
    }
}
