/*
 * Models a Windows font weight as a name paired with its OpenType number, together with the fixed
 * set of named instances. Aliases share a number but keep distinct names, and equality checks
 * both, so Normal and Regular are different values. WinFontWeights also keeps an ordered list that
 * converts between a weight and its position.
 */
namespace ScanCanvas.Text
{
    using System;
    using System.Collections.Generic;

    public struct WinFontWeight
    {
        private string name;
        private int weight;

        /// <summary>
        /// Internal, so code outside this assembly gets instances only from WinFontWeights.
        /// </summary>
        internal WinFontWeight(string name, int weight)
        {
            this.name = name;
            this.weight = weight;
        }

        public override string ToString()
        {
            return this.name;
        }

        /// <summary>
        /// The number FontWeight.WinToMac switches on. Aliases return the same value here.
        /// </summary>
        public int ToOpenTypeWeight()
        {
            return this.weight;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WinFontWeight)) { return false; }
            return this.Equals((WinFontWeight)obj);
        }

        /// <summary>
        /// Names are compared too, so Normal (400) and Regular (400) are not equal.
        /// </summary>
        public bool Equals(WinFontWeight other)
        {
            return this.name == other.name && this.weight == other.weight;
        }

        public static bool operator ==(WinFontWeight weight1, WinFontWeight weight2)
        {
            return weight1.Equals(weight2);
        }

        public static bool operator !=(WinFontWeight weight1, WinFontWeight weight2)
        {
            return !weight1.Equals(weight2);
        }

        public override int GetHashCode()
        {
            return this.weight ^ this.name.GetHashCode();
        }
    }

    public static class WinFontWeights
    {
        public static WinFontWeight Thin { get; } = new WinFontWeight("Thin", 100);
        public static WinFontWeight ExtraLight { get; } = new WinFontWeight("ExtraLight", 200);
        public static WinFontWeight UltraLight { get; } = new WinFontWeight("UltraLight", 200); // 同値合成クラス
        public static WinFontWeight Light { get; } = new WinFontWeight("Light", 300);
        public static WinFontWeight Normal { get; } = new WinFontWeight("Normal", 400);
        public static WinFontWeight Regular { get; } = new WinFontWeight("Regular", 400); // 同値合成クラス
        public static WinFontWeight Medium { get; } = new WinFontWeight("Medium", 500);
        public static WinFontWeight DemiBold { get; } = new WinFontWeight("DemiBold", 600);
        public static WinFontWeight SemiBold { get; } = new WinFontWeight("SemiBold", 600); // 同値合成クラス
        public static WinFontWeight Bold { get; } = new WinFontWeight("Bold", 700);
        public static WinFontWeight ExtraBold { get; } = new WinFontWeight("ExtraBold", 800);
        public static WinFontWeight UltraBold { get; } = new WinFontWeight("UltraBold", 800); // 同値合成クラス
        public static WinFontWeight Black { get; } = new WinFontWeight("Black", 900);
        public static WinFontWeight Heavy { get; } = new WinFontWeight("Heavy", 900); // 同値合成クラス
        public static WinFontWeight ExtraBlack { get; } = new WinFontWeight("ExtraBlack", 950);
        public static WinFontWeight UltraBlack { get; } = new WinFontWeight("UltraBlack", 950); // 同値合成クラス

        /// <summary>
        /// Lists the sixteen weights in ascending order, with aliases next to each other, at
        /// positions 0–15. It must stay below the properties: static initializers run in textual
        /// order, so moving it above them would fill it with default values.
        /// </summary>
        private static List<WinFontWeight> Weights = new List<WinFontWeight>
        {
            Thin,
            ExtraLight,
            UltraLight,
            Light,
            Normal,
            Regular,
            Medium,
            DemiBold,
            SemiBold,
            Bold,
            ExtraBold,
            UltraBold,
            Black,
            Heavy,
            ExtraBlack,
            UltraBlack,
        };

        /// <summary>
        /// IndexOf matches on name and number, so Normal gives 4 and Regular gives 5. A value not
        /// in the list gives -1.
        /// </summary>
        public static int GetFontWeight(WinFontWeight fontWeight)
        {
            return Weights.IndexOf(fontWeight);
        }

        /// <summary>
        /// Any index outside 0–15 throws from the list indexer. For listed weights,
        /// ToFontWeight(GetFontWeight(w)) returns w.
        /// </summary>
        public static WinFontWeight ToFontWeight(int fontWeight)
        {
            return Weights[fontWeight];
        }
    }
}
