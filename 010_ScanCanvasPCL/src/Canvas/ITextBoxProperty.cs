/*
 * Font, color and stroke settings of a text box, with colors held as long values.
 */
using ScanCanvas.Text;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Canvas
{
	public interface ITextBoxProperty
	{
		string FontName { get; set; }
		FontStyle FontStyle { get; set; }
		FontWeight FontWeight { get; set; }
		long FillColor { get; set; }
		long StrokeColor { get; set; }
		int StrokeThickness { get; set; }

		/// <summary>
		/// フォントサイズを取得/設定します。
		/// </summary>
		/// <value>単位はポイント(pt)</value>
		double FontSize { get; set; }
		double LetterSpacing { get; set; }
		/// <summary>
		/// LetterSpacing is read in this unit, so change both together.
		/// </summary>
		Unit LetterSpacingUnit { get; set; }

		string FontFaceName { get; set; }
	}
}
