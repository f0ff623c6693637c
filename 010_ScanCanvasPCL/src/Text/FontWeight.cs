/*
 * Stores a font weight either as a Windows weight or as a Mac index on a 0–15 scale, and converts
 * lazily to the other form. FromWin and FromMac each fill exactly one backing field. The getters
 * return that field, or map through MacToWin or WinToMac. Because the two tables are not inverses,
 * Equals compares both forms.
 */
namespace ScanCanvas.Text
{
    public class FontWeight
    {
        private WinFontWeight? winFontWeight;
        private int? macFontWeight;

        public WinFontWeight WinFontWeight
        {
            get
            {
                if (this.winFontWeight.HasValue) { return this.winFontWeight.Value; }
                return FontWeight.MacToWin(this.MacFontWeight);
            }
        }

        public int MacFontWeight
        {
            get
            {
                if (this.macFontWeight.HasValue) { return this.macFontWeight.Value; }
                return FontWeight.WinToMac(this.WinFontWeight);
            }
        }

        public static FontWeight FromWin(WinFontWeight weight)
        {
            return new FontWeight { winFontWeight = weight, macFontWeight = null };
        }

        public static FontWeight FromMac(int weight)
        {
            return new FontWeight { winFontWeight = null, macFontWeight = weight };
        }

        /// <summary>
        /// Pairs of Mac indexes share one Windows weight, so the mapping loses detail. For example,
        /// 12 gives UltraBold (800), and WinToMac then gives back 11. Any value outside 0–15,
        /// negatives included, falls back to Normal.
        /// </summary>
        public static WinFontWeight MacToWin(int macFontWeight)
        {
            switch (macFontWeight) {
                case 0:                             return WinFontWeights.Thin;
                case 1:
                case 2:                             return WinFontWeights.ExtraLight;
                case 3:
                case 4:                             return WinFontWeights.Light;
                case 5:                             return WinFontWeights.Normal;
                case 6:                             return WinFontWeights.Medium;
                case 7:
                case 8:                             return WinFontWeights.SemiBold;
                case 9:
                case 10:                            return WinFontWeights.Bold;
                case 11:
                case 12:                            return WinFontWeights.UltraBold;
                case 13:
                case 14:                            return WinFontWeights.ExtraBlack;
                case 15:                            return WinFontWeights.UltraBlack;

                default:                            return WinFontWeights.Normal;
            }
        }

        /// <summary>
        /// The switch uses only the numeric OpenType weight, so aliases such as DemiBold and
        /// SemiBold (both 600) give the same index. Any number not listed, for example 350 or a
        /// default struct with weight 0, becomes Normal (5).
        /// </summary>
        public static int WinToMac(WinFontWeight winFontWeight)
        {
            switch (winFontWeight.ToOpenTypeWeight()) {
                case 100:   return MacFontWeights.Thin;          // No.0
                case 200:   return 1;          // No.1 or 2
                case 300:   return 3;          // No.3 or 4
                case 400:   return MacFontWeights.Normal;          // No.5
                case 500:   return 6;          // No.6
                case 600:   return 8;          // No.7 or 8
                case 700:   return MacFontWeights.Bold;          // No.9 or 10
                case 800:   return 11;         // No.11 or 12
                case 900:   return 13;         // No.13 or 14
                case 950:   return MacFontWeights.UltraBlack;         // No.15
                default:    return MacFontWeights.Normal;
            }
        }

        /// <summary>
        /// FromMac(7) does not equal FromWin(SemiBold): both give SemiBold on the Windows side, but
        /// the Mac values are 7 and 8. FromWin(DemiBold) does not equal FromWin(SemiBold) either,
        /// because WinFontWeight equality also compares the name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is FontWeight)) { return false; }
            var weight = (FontWeight)obj;
            return this.MacFontWeight == weight.MacFontWeight && this.WinFontWeight == weight.WinFontWeight;
        }

        public override int GetHashCode()
        {
            return this.MacFontWeight.GetHashCode() ^ this.WinFontWeight.GetHashCode();
        }
    }
}
