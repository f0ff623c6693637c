/*
 * Parses an inline CSS style attribute into a dictionary of property names and values, and offers
 * lookups for the fill, stroke and dash values that SvgElementProperty reads.
 */
namespace ScanCanvas.Figure.Svg.DataTypes
{
    using System;
    using System.Collections.Generic;

    public class SvgStyleAttribute
    {
        private Dictionary<string, string> styleKeyValue = new Dictionary<string, string>();

        public SvgStyleAttribute(string styleValue)
        {
            if (string.IsNullOrEmpty(styleValue)) { return; }

            // Declarations are split at ";" and then at ":", and only the first two non-empty
            // parts are kept, so "a:b:c" stores "b". A later duplicate key overwrites an earlier
            // one, and keys are matched case-sensitively.
            foreach (var token in styleValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!token.Contains(":")) { continue; }
                var subTolens = token.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (subTolens.Length < 2) { continue; }
                string key = subTolens[0].Trim();
                string value = subTolens[1].Trim();
                if (string.IsNullOrEmpty(key) && string.IsNullOrEmpty(value)) { continue; }
                this.styleKeyValue[key] = value;
            }
        }

        public string GetStrokeDasharray()
        {
            string value = this.GetValue("stroke-dasharray");
            // A dash array of "none" is reported as "", the same as an absent one, so callers fall
            // back to the presentation attribute.
            if (value == "none") { return ""; }
            return value;
        }

        public string GetFill()
        {
            return this.GetValue("fill");
        }

        public string GetStroke()
        {
            return this.GetValue("stroke");
        }

        public string GetValue(string key)
        {
            // Missing keys give "" rather than null.
            if (!this.styleKeyValue.TryGetValue(key, out var value)) { return ""; }
            return value;
        }
    }
}
