/*
 * Holds a text string for a free-form figure, with its font settings, letter spacing and scale
 * factors, and stores either Windows or Mac font data depending on the constructor arguments.
 * Setting the font name, style, weight or face name runs UpdateFont. UpdateFont copies the shared
 * static OS into OsType and clears Glyphs, so glyphs built for the old font are dropped. Clone
 * builds a new instance through the constructor for a given owner, while CopyTo overwrites the
 * fields of an existing instance.
 */
namespace ScanCanvas.Text
{
    using ScanCanvas.Figure;
    using ScanCanvas.Geometry;
    using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

    public class TextPath
    {
        private string fontName;
        private FontStyle fontStyle;
        private FontWeight fontWeight;
        private string fontFaceName;

        public string Text { get; set; }
        public string FontName { get { return this.fontName; } set { this.fontName = value; this.UpdateFont(); } }
        public FontStyle FontStyle { get { return this.fontStyle; } set { this.fontStyle = value; this.UpdateFont(); } }
        public FontWeight FontWeight { get { return this.fontWeight; } set { this.fontWeight = value; this.UpdateFont(); } }
        /// <summary>
        /// Width and Height both read through Owner, which the constructor never sets, so Owner
        /// must be assigned before either is read.
        /// </summary>
        public double Width { get { return Owner.Width; } } //文字列描画では実質的に使われていないので、呼ばれたら異常動作の可能性
        public double Height { get { return Owner.Height; } }
        public string FontFaceName { get { return this.fontFaceName; } set { this.fontFaceName = value; this.UpdateFont(); } }
        public double FontSize { get; set; }
        public double LetterSpacing { get; set; }
        /// <summary>
        /// This initializer is always replaced by the constructor's letterSpacingUnit argument.
        /// </summary>
        public Unit LetterSpacingUnit { get; set; } = Unit.sc;
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public OsType OsType { get; private set; }
        /// <summary>
        /// A static value shared by all instances; UpdateFont copies it into each instance's
        /// OsType.
        /// </summary>
        public static OsType OS { get; set; }
        public GlyphCollection Glyphs { get; set; }
        public FittingInfo FittingInfo { get; set; }
        public IFreeForm Owner { get; set; }

        /// <summary>
        /// A null or empty macFontName selects the Windows branch. That branch reads
        /// fontStyle.Value and fontWeight.Value, so both nullable arguments must have values or an
        /// InvalidOperationException is thrown.
        /// </summary>
        public TextPath(string text, string fontName, WinFontStyles? fontStyle, WinFontWeight? fontWeight, double fontSize, double letterSpacing, Unit letterSpacingUnit, string macFontName = "", ulong macFontTraitMask = 0, int macFontWeight = -1, double scaleX = 1d, double scaleY = 1d, string faceName = "")
        {
            if (string.IsNullOrEmpty(macFontName))
            {
                this.fontName = fontName;
                this.fontStyle = ScanCanvas.Text.FontStyle.FromWin(fontStyle.Value);
                this.fontWeight = ScanCanvas.Text.FontWeight.FromWin(fontWeight.Value);
                this.OsType = OsType.Win;
            }
            else
            {
                this.fontName = macFontName;
                this.fontStyle = ScanCanvas.Text.FontStyle.FromMac(macFontTraitMask);
                this.fontWeight = ScanCanvas.Text.FontWeight.FromMac(macFontWeight);
                this.OsType = OsType.Mac;
            }

            this.Text = text;
            this.FontSize = fontSize;
            this.LetterSpacing = letterSpacing;
            this.LetterSpacingUnit = letterSpacingUnit;
            this.ScaleX = scaleX;
            this.ScaleY = scaleY;
            // This assignment goes through the property, so UpdateFont runs here. It replaces the
            // OsType just chosen above with the static OS and leaves Glyphs null.
            this.FontFaceName = faceName;
        }

        /// <summary>
        /// Puts the font name in the Windows or the Mac argument according to OsType, so the
        /// constructor takes the matching branch. For any other OsType both names are empty and the
        /// Windows branch runs. Style and weight are passed in both forms. Glyphs is not carried
        /// over.
        /// </summary>
        public virtual TextPath Clone(IFreeForm owner)
        {
            string name = "";
            string macFontName = "";
            switch (this.OsType)
            {
                case OsType.Win:
                    name = this.FontName;
                    macFontName = "";
                    break;
                case OsType.Mac:
                    name = "";
                    macFontName = this.FontName;
                    break;
                default:
                    break;
            }
            return new TextPath(this.Text, name, this.FontStyle.WinFontStyle, this.FontWeight.WinFontWeight, this.FontSize, this.LetterSpacing, this.LetterSpacingUnit, macFontName, this.FontStyle.MacFontStyle, this.FontWeight.MacFontWeight)
            {
                ScaleX = this.ScaleX,
                ScaleY = this.ScaleY,
                FontFaceName = this.FontFaceName,
                FittingInfo = this.FittingInfo?.Clone(owner as BaseFreeForm),
                Owner = owner,
            };
        }

        /// <summary>
        /// Writes the private font fields directly, so only the FontFaceName setter runs
        /// UpdateFont. OsType is copied after that call, so the source's value wins. When this
        /// FittingInfo is null, other keeps its own; otherwise the clone is made for this
        /// instance's Owner, not for other's. Glyphs and Owner are not copied.
        /// </summary>
        public virtual void CopyTo(TextPath other)
        {
            other.Text = this.Text;
            other.fontName = this.FontName;
            other.fontStyle = this.FontStyle;
            other.fontWeight = this.FontWeight;
            other.FontSize = this.FontSize;
            other.LetterSpacing = this.LetterSpacing;
            other.LetterSpacingUnit = this.LetterSpacingUnit;
            other.ScaleX = this.ScaleX;
            other.ScaleY = this.ScaleY;
            other.FontFaceName = this.FontFaceName;
            other.OsType = this.OsType;
            if (this.FittingInfo != null)
            {
                other.FittingInfo = this.FittingInfo.Clone(Owner as BaseFreeForm);
            }
        }

        /// <summary>
        /// Negating undoes itself: a ScaleX of 1.5 becomes -1.5, and a second call restores 1.5.
        /// ChangeFlipVertical does the same for ScaleY.
        /// </summary>
        public void ChangeFlipHorizontal()
        {
            ScaleX = -ScaleX;
        }

        public void ChangeFlipVertical()
        {
            ScaleY = -ScaleY;
        }

        private void UpdateFont()
        {
            this.OsType = OS;
            Glyphs = null;
        }
    }
}
