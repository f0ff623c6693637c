// Plain stand-in for Xamarin.Mac's CoreText fonts (macOS only): names and traits of the machine's fonts.
using System;
using SkiaSharp;

namespace CoreText
{
    public enum CTFontNameKey
    {
        Copyright,
        Family,
        SubFamily,
        Style,
        Unique,
        Full,
        Version,
        PostScript,
    }

    public enum CTFontStylisticClass : uint
    {
        None = 0,
        Unknown = 0,
        OldStyleSerifs = 1 << 28,
        TransitionalSerifs = 2 << 28,
        ModernSerifs = 3 << 28,
        ClarendonSerifs = 4 << 28,
        SlabSerifs = 5 << 28,
        FreeformSerifs = 7 << 28,
        SansSerif = 8U << 28,
        Ornamentals = 9U << 28,
        Scripts = 10U << 28,
        Symbolic = 12U << 28,
    }

    [Flags]
    public enum CTFontSymbolicTraits : uint
    {
        None = 0,
        Italic = 1,
        Bold = 2,
        MonoSpace = 1 << 10,
    }

    public class CTFontTraits
    {
        public CTFontSymbolicTraits SymbolicTraits { get; set; }

        public CTFontStylisticClass StylisticClass { get; set; }
    }

    public class CTFont : IDisposable
    {
        private readonly SKTypeface typeface;

        public CTFont(string name, nfloat size)
        {
            typeface = SKTypeface.FromFamilyName(name) ?? SKTypeface.Default;
            Size = size;
        }

        public nfloat Size { get; }

        public string FamilyName => typeface.FamilyName;

        public string GetLocalizedName(CTFontNameKey nameKey)
        {
            // Ignores nameKey and gives the family name for every key, unlike CoreText, which
            // returns the requested name, such as the PostScript or full name.
            return typeface.FamilyName;
        }

        // a font whose glyphs are symbols (no Latin letters) is of the symbolic class
        public CTFontTraits GetTraits()
        {
            var symbolic = typeface.GetGlyphs("Aa")[0] == 0;
            return new CTFontTraits
            {
                SymbolicTraits = (typeface.IsBold ? CTFontSymbolicTraits.Bold : 0) | (typeface.IsItalic ? CTFontSymbolicTraits.Italic : 0) | (typeface.IsFixedPitch ? CTFontSymbolicTraits.MonoSpace : 0),
                StylisticClass = symbolic ? CTFontStylisticClass.Symbolic : CTFontStylisticClass.Unknown,
            };
        }

        /// <summary>
        /// Releases nothing, whereas Xamarin.Mac's Dispose releases the native font reference.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
