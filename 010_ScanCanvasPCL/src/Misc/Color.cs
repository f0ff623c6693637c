using System;

namespace ScanCanvas.Misc
{
    /// <summary>
    /// System.Drawing.Colorと互換性を取るためのクラスです
    /// .NET Framework 4.0で使われているであろう処理をそのまま利用可能にした実装です
    /// </summary>
    public struct Color
    {
        long argb;

        /// <summary>
        /// 指定したARGB値からColor構造体を作成
        /// </summary>
        /// <param name="value"></param>
        public Color(long value)
        {
            // Any long is stored unchanged, with no range check.
            this.argb = value;
        }

        /// <summary>
        /// 色をARGB32ビット値に変換
        /// </summary>
        /// <returns></returns>
        public long ToArgb()
        {
            return argb;
        }

        /// <summary>
        /// 指定32ビットARGB値を指定してColor構造体を作成
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Color FromInt(long value)
        {
            return new Color(value);
        }

        /// <summary>
        /// ARGB値を16進数で返す
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            byte a, r, g, b;
            ColorTranslator.ToARGB(this.argb, out a, out r, out g, out b);
            // Formats as #AARRGGBB with two uppercase hex digits per channel, so alpha 255 and red
            // 255 give "#FFFF0000".
            return String.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", a, r, g, b);
        }

        /// <summary>
        /// 透明かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsTransparence()
        {
            return IsTransparence(argb);
        }

        /// <summary>
        /// 透明かどうか
        /// </summary>
        /// <param name="argb"></param>
        /// <returns></returns>
        public static bool IsTransparence(long argb)
        {
            // Only alpha zero counts as transparent, and bits above 31 are ignored. For example,
            // 0x00FF0000 is transparent, while 0x01FF0000 is not.
            return (byte)((argb & 0xFF000000) >> 24) == 0;
        }
    }
}
