/*
 * Parses an SVG preserveAspectRatio value into an alignment and an option, and writes it back
 * through ToString. The constructor splits the text into those two parts, even when the space
 * between them is missing, and parses each one as an enum while ignoring case. The implicit
 * conversion lets a raw attribute string be assigned wherever this type is expected.
 */
using System;

namespace ScanCanvas.Figure.Svg.DataTypes
{
    /// <summary>
    /// SVGのpreserveAspectRatioをパースするためののクラス
    /// </summary>
    public class SvgPreserveAspectRatio
    {
        /// <summary>
        /// The integer value of the alignment encodes a grid read by XAlign as value % 3 and by
        /// YAlign as value / 3; for example, integer 5 gives X 2 and Y 1.
        /// </summary>
        private SvgAspectRatioType align = SvgAspectRatioType.XMidYMid;
        private SvgAspectRatioOptionType option;

        /// <summary>
        /// 配置
		/// http://www.w3.org/TR/SVG/coords.html#PreserveAspectRatioAttribute
        /// </summary>
        public SvgAspectRatioType Align { get { return align; } }

        /// <summary>
        /// X方向の位置
        /// </summary>
        public SvgAspectRatioAlignType XAlign { get { return (SvgAspectRatioAlignType)((int)this.align % 3); } }

        /// <summary>
        /// Y方向の位置
        /// </summary>
        public SvgAspectRatioAlignType YAlign { get { return (SvgAspectRatioAlignType)((int)this.align / 3); } }

        /// <summary>
        /// 拡大縮小オプション
		/// http://www.w3.org/TR/SVG/coords.html#PreserveAspectRatioAttribute
        /// </summary>
        public SvgAspectRatioOptionType Option { get { return option; } }

        /// <summary>
        /// パース
        /// </summary>
        /// <param name="value">パースする値</param>
        public SvgPreserveAspectRatio(string value)
        {
            // Null is treated as empty; an empty value fails the enum parse below and falls back
            // to the defaults.
            value = (value ?? "").Trim();

            //スペースで分割
            string[] dummy = value.Split(new char[] { ' ' }, 2);

            //スペースが無指定の時は、none以外は8文字で分割できる
            if (dummy.Length == 1)
            {
                // Without a space, "none" followed by more text is split after its four letters,
                // so "noneslice" gives "none" and "slice". Any other value longer than eight
                // characters is split after eight, the length of every xMinYMin-style alignment
                // name, so "xMidYMidmeet" gives "xMidYMid" and "meet".
                if (value.StartsWith("none", StringComparison.OrdinalIgnoreCase) && dummy[0].Length > "none".Length)
                {
                    dummy = new string[] { value.Substring(0, "none".Length), value.Substring("none".Length) };
                }
                else if (dummy[0].Length > 8)
                {
                    dummy = new string[] { value.Substring(0, 8), value.Substring(8) };
                }
            }

            //大文字小文字を無視
            if (!Enum.TryParse<SvgAspectRatioType>(dummy[0], true, out align)
                || (dummy.Length > 1 && !Enum.TryParse<SvgAspectRatioOptionType>(dummy[1], true, out option))
                )
            {
                //エラー時は初期化
                align = SvgAspectRatioType.XMidYMid;
                // A failure in either part resets both fields, so a valid alignment paired with an
                // invalid option is discarded too. When only an alignment is given, option keeps
                // its enum default.
                option = SvgAspectRatioOptionType.Meet;
            }
        }

        /// <summary>
        /// 文字列から変換する暗黙のOperator
        /// "To"と書いてあるが、ここでやっているのは、デシリアライズ
        /// 書き込み時は「ToString()」メソッドを利用する
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <returns>変換した結果</returns>
        public static implicit operator SvgPreserveAspectRatio(string value)
        {
                return new SvgPreserveAspectRatio(value);
        }

        /// <summary>
        /// Writes the two enum names separated by a space, for example "XMidYMid Meet" after a
        /// failed parse; because parsing ignores case, this output reads back to the same values.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1}", this.Align, this.Option);
        }
    }
}
