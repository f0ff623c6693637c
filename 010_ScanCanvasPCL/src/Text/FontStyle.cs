/*
 * Stores a font style as either a Windows value or a Mac bit mask and derives the other form when
 * asked. FromWin and FromMac fill exactly one of the two fields. Each property returns the stored
 * value, or else converts from the other form. Equality and hashing compare both derived forms, so
 * two styles built from different sides can still be equal.
 */
namespace ScanCanvas.Text
{
    public class FontStyle
    {
        /// <summary>
        /// At most one of these two is set by the factories. The getters read whichever one is set.
        /// </summary>
        private WinFontStyles? winFontStyle;
        private ulong? macFontStyle;

        public WinFontStyles WinFontStyle
        {
            get
            {
                if (this.winFontStyle.HasValue) { return this.winFontStyle.Value; }
                return FontStyle.MacToWin(this.MacFontStyle);
            }
        }

        public ulong MacFontStyle
        {
            get
            {
                if (this.macFontStyle.HasValue) { return this.macFontStyle.Value; }
                return FontStyle.WinToMac(this.winFontStyle);
            }
        }

        public static FontStyle FromWin(WinFontStyles fontStyle)
        {
            return new FontStyle { winFontStyle = fontStyle, macFontStyle = null };
        }

        public static FontStyle FromMac(ulong fontStyle)
        {
            return new FontStyle { winFontStyle = null, macFontStyle = fontStyle };
        }

        /// <summary>
        /// Only bit 0 is tested, so any other Mac bits are dropped. For example, 3 maps to Italic
        /// and 2 maps to Normal.
        /// </summary>
        public static WinFontStyles MacToWin(ulong macFontStyle)
        {
            const ulong kFontStyleMaskItalic = 1UL << 0;

            if ((macFontStyle & kFontStyleMaskItalic) != 0) {
                return WinFontStyles.Italic;
            }
            return WinFontStyles.Normal;
        }

        /// <summary>
        /// Italic and Oblique both map to 1, and every other value maps to 0, null included.
        /// </summary>
        public static ulong WinToMac(WinFontStyles? winFontStyle)
        {
            switch (winFontStyle) {
                case WinFontStyles.Italic:
                case WinFontStyles.Oblique:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Both sides must match. FromMac(1) equals FromWin(Italic), but FromMac(3) does not,
        /// because its Mac value stays 3 against 1. FromWin(Oblique) does not equal FromWin(Italic)
        /// either: the Mac values match but the Windows values differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is FontStyle)) { return false; }
            var style = (FontStyle)obj;
            return this.MacFontStyle == style.MacFontStyle && this.WinFontStyle == style.WinFontStyle;
        }

        public override int GetHashCode()
        {
            return this.MacFontStyle.GetHashCode() ^ this.WinFontStyle.GetHashCode();
        }
    }
}
