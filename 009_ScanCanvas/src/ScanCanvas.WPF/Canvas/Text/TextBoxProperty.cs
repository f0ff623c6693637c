/*
 * Holds a mutable set of text box settings behind ITextBoxProperty, with starting values given by
 * the property initializers where present.
 */
using ScanCanvas.Geometry;
using ScanCanvas.Text;

namespace ScanCanvas.Canvas
{
    public class TextBoxProperty : ITextBoxProperty
    {
        /// <summary>
        /// FontName and FontFaceName have no initializer, so they stay null until a caller assigns
        /// them.
        /// </summary>
        public string FontName { get; set; }
        /// <summary>
        /// Starts at 0 because it has no initializer.
        /// </summary>
        public double LetterSpacing { get; set; }
        public string FontFaceName { get; set; }
        public FontStyle FontStyle { get; set; } = FontStyle.FromWin(WinFontStyles.Normal);
        public FontWeight FontWeight { get; set; } = FontWeight.FromWin(WinFontWeights.Normal);
        public long FillColor { get; set; } = 0xff000000;
        public long StrokeColor { get; set; } = 0xff000000;
        public int StrokeThickness { get; set; } = 10;
        public double FontSize { get; set; } = 72;
        public UnitConverter.Unit LetterSpacingUnit { get; set; } = UnitConverter.Unit.Px;
    }
}
