/*
 * Contract for the canvas that hosts an editable text box. A box is created at a point or from a
 * free form, edit state and enablement are switched on and off, and the text is turned into
 * geometry as SVGText or as a GlyphCollection.
 */
using ScanCanvas.Text;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
	public interface ITextObjectCanvasContainer : IPanelWrapper
	{
		ITextBoxProperty TextBoxProperty { get; }
		bool IsEditMode { get; set; }
		bool IsCanvasEnable { get; set; }
		bool TextBoxVisibility { get; }
		TextPath TextPath { get; }
		double ScaleX { get; }
		double ScaleY { get; }

		void CreateTextBox(double x, double y);
		void CreateTextBox(IFreeForm freeForm);

		/// <summary>
		/// 文字列の図形化
		/// </summary>
		/// <returns>The geometry.</returns>
		SVGText GetGeometryString();
		/// <summary>
		/// Unlike the two SVGText methods, this overload returns glyphs and takes an excludeOverlap
		/// switch.
		/// </summary>
		GlyphCollection GetGeometryString(TextPath textPath, bool excludeOverlap);
		SVGText GetGeometryStringAndFontName(TextPath textPath);
		void HideTextBox();
		void OnSizeChanged();
		void Init();

		event SCRoutedEventHandler GotFocus;
		event SCRoutedEventHandler LostFocus;

		// テキストデータTextPathから、アウトライン化した時のズレ量を計算する。
		DoublePoint CalcTextObjectOffset(TextPath oldTextPath, TextPath newTextPath, double angle, double textScaleX, double textScaleY);
	}
}
