/*
 * Builds one sticker template from a single comma-separated line of twelve fields in fixed order,
 * and loads the template's image bytes as Base64 during construction.
 */
using System;
using System.Globalization;
using RenveLor.Resources;
using RenveLor.Core.Services;

namespace RenveLor.Core.Models.Sticker
{
    public class StickerTemplateData
    {
        public string Filename { get; }

        public string Deftext { get; }

        public string Font { get; }

        public string Fontcolor { get; }

        public double Text_x { get; }

        public double Text_y { get; }

        public double Text_width { get; }

        public double Text_height { get; }

        public double Text_rotate { get; }

        public StickerCategory Image_category { get; }

        public double Image_width { get; }

        public double Image_height { get; }

        public string ImageData { get; private set; }

        public StickerTemplateData(string line)
        {
            // Invariant culture makes "1.5" parse as one and a half whatever the machine's locale.
            var ci = CultureInfo.InvariantCulture;
            // Plain split, so no field may contain a comma; fewer than twelve fields throws
            // IndexOutOfRangeException, and a non-numeric number field makes double.Parse throw
            // FormatException.
            var items = line.Split(',');
            Filename = items[0];
            Deftext = items[1];
            Font = items[2];
            Fontcolor = items[3];
            Text_x = double.Parse(items[4], ci);
            Text_y = double.Parse(items[5], ci);
            Text_width = double.Parse(items[6], ci);
            Text_height = double.Parse(items[7], ci);
            Text_rotate = double.Parse(items[8], ci);
            // The first twelve characters of field 9 are dropped before ToEnum; a field shorter
            // than twelve characters throws ArgumentOutOfRangeException.
            Image_category = items[9].Substring(12).ToEnum(StickerCategory.Frame);
            Image_width = double.Parse(items[10], ci);
            Image_height = double.Parse(items[11], ci);
            this.ImageData = Convert.ToBase64String(ContentsLoader.GetStickerImageData(Filename));
        }
    }
}
