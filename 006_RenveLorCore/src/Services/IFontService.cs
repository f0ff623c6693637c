using System.Collections.Generic;
using ScanCanvas.Text;

namespace RenveLor.Core.Services
{
    /// <summary>
    ///  Font関連。
    ///  DI経由では、IFontFacadeから「Font」というキーでResolveするように
    ///  PlatformSpecificでの実装からIType経由でアクセスできるように
    /// </summary>
    public interface IFontService
    {
        /// <summary>
        /// 文字列に応じた「絵文字」や「記号」に使用するフォント情報を返します。
        /// </summary>
        /// <param name="text"></param>
        FontDisplayInfo GetSeparatorFontDisplayInfo(string text);

        /// <summary>
        /// 使用可能なフォントリストを返します。基本的には一回環境を読み取れば固定になるはずですが、
        /// 動的に変化している間は値が変化するため、必要に応じて再取得もありかもしれません。
        /// （iOSだともしかしたら、font-bookからフォント追加したら再起動が必要なのかーとかあるから）
        /// </summary>
        List<FontDisplayInfo> GetFontDisplayInfoList();

        /// <summary>
        /// Windows ゴシック、Osaka もしくは Verdana（Mac） をデフォルト値の選定ロジックで返します。
        /// </summary>
        /// <param name="fontList">フォント名一覧</param>
        FontDisplayInfo GetDefaultFont(List<FontDisplayInfo> fontList);

        /// <summary>
        ///  Regular または normal もしくは 最初の一つをデフォルト値の選定ロジックで返します。
        /// </summary>
        /// <param name="typefaceList">スタイル一覧</param>
        FontTypefaceInfo GetDefaultFontTypeface(List<FontTypefaceInfo> typefaceList);

        /// <summary>
        /// FontFamily値を使ってフォント情報を返します。
        /// </summary>
        /// <param name="fontName"></param>
        FontDisplayInfo GetFontDisplayInfo(string fontName);

        /// <summary>
        /// ファミリ名とフォントスタイルインスタンスからFormatされたTypefaceを生成して、
        /// ライブラリでのFontInfoを作成します。
        /// </summary>
        /// <param name="typeface"></param>
        /// <param name="fontName"></param>
        FontInfo CovertTypefaceToLibraryValue(FontTypefaceInfo typeface, string fontName);

        /// <summary>
        /// Fccから読み込んだFaceNameを、可読性のある形に変化させたFontTypefaceを返します。
        /// </summary>
        /// <param name="typefaceList"></param>
        /// <param name="weight"></param>
        /// <param name="style"></param>
        /// <param name="faceName"></param>
        FontTypefaceInfo ConvertTypefaceFromLibraryValue(List<FontTypefaceInfo> typefaceList, FontWeight weight, FontStyle style, string faceName);

        /// <summary>
        /// 文字列、フォント、スタイール、サイズで GetRenderedTextWidthを返す
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontFamily"></param>
        /// <param name="fontStyle"></param>
        /// <param name="fontSize"></param>
        double GetTextActualWidth(string text, FontDisplayInfo fontFamily, FontTypefaceInfo fontStyle, double fontSize);

        /// <summary>
        /// フォント、サイズで BoundingBoxのスケール無しのY座標 を返す
        /// </summary>
        /// <param name="fontFamily"></param>
        /// <param name="fontSize"></param>
        double GetTextBaseline(FontDisplayInfo fontFamily, double fontSize);

        /// <summary>
        ///  Get Font Conpatibility table for Windows PC to Mac and OS to Svg conversion
        /// </summary>
        Dictionary<string, string> GetOsFontCompatibilityValues();

        /// <summary>
        ///  Get Font Conpatibility table for Svg to OS conversion
        /// </summary>
        Dictionary<string, string> GetSvgFontCompatibilityValues();

    }
}
