using ScanCanvas.Text;

namespace ScanCanvas
{
	public interface ITextGeometryCreator
	{
		/// <summary>
		/// This font name is separate from the sysFontName given to CreateGeometryString.
		/// </summary>
		string GeometryFontName { get; }

		/// <summary>
		/// システムフォントから、アウトライン文字列のジオメトリを生成する。
		/// </summary>
		/// <returns>The geometry string.</returns>
		/// <param name="textPath">Text path.</param>
		/// <param name="sysFontName">System font name.</param>
		GlyphCollection CreateGeometryString(TextPath textPath, string sysFontName);
	}
}
