/*
 * Declares the enums used for text layout (font style, OS type, alignment along a path,
 * character-advance direction and geometry position) and the interface for a manager that edits
 * canvas text and converts a TextPath into glyph geometry. Several enums give extra names to
 * existing members; these aliases carry the same underlying values, so they compare equal.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Structures;
using ScanCanvas.Text;

namespace ScanCanvas.Text
{
    /// <summary>
    /// 太字、斜体のスタイルを定義します
    /// </summary>
    public enum WinFontStyles
    {
        Normal,
        Italic,
        Oblique
    }

    /// <summary>
    /// OSタイプを定義します
    /// </summary>
    public enum OsType
    {
        Win,
        Mac,

        /// <summary>
        /// MAC has the same value as Mac, so either spelling parses to and matches the same member.
        /// </summary>
        MAC = Mac,
    }

    public interface ITextObjectCanvasManager
    {
        FontInfo FontInfo { get; set; }
        double FontSize { get; set; }
        bool IsEditMode { get; }
        IFreeForm FreeForm { get; }
        double LetterSpacing { get; set; }
        Geometry.UnitConverter.Unit LetterSpacingUnit { get; set; }

        bool IsWaitingState { get; }
        void BeginTextEditMode();
        void EndTextEditMode();
        void EndTextEdit();
        void Edit(IFreeForm freeForm);
        /// <summary>
        /// The excludeOverlap parameter defaults to false, so callers that omit it get the
        /// non-excluding variant.
        /// </summary>
        GlyphCollection GetGeometryString(TextPath textPath, bool excludeOverlap = false);
        SVGText GetGeometryStringAndFontName(TextPath textPath);
        void CanvasMouseUp(object sender, SCMouseEventArgs e);
        bool ExistTextObject(object sender, SCMouseEventArgs e);
        void FittingToPath(PathFittingGroup group);
    }

    /// <summary>
    /// Group を先に現在の配置位置を基準に位置調整を行ったあとに
    /// Path に沿わせるために利用する
    /// </summary>
    public enum AlignPosition
    {
        /// <summary> 文字送り方向左位置に面積の左位置を合わせる </summary>
        Left,
        Center,
        Right,
        Distribute,
        /// <summary>
        /// Distributed and Both share Distribute's value, so one case label handles all three
        /// names.
        /// </summary>
        Distributed = Distribute, Both = Distribute,
    }

    /// <summary>
    /// 文字送りの方向を示す
    /// </summary>
    public enum FittingDirection
    {
        /// <summary> パスに水平な方向に文字が進む </summary>
        Forward,
        /// <summary> パスに水平な方向に文字が 180 度傾いて進む </summary>
        Backward,
        /// <summary>
        /// StartToEnd and EndToStart are aliases of Forward and Backward, not separate directions.
        /// </summary>
        StartToEnd = Forward, EndToStart = Backward,
    }

    /// <summary>
    /// パス変更後の変換子決定に用いる
    /// </summary>
    public enum GeometryPosition
    {
        Top,
        Center,
        Baseline,
        Bottom,
        /// <summary>
        /// TOP equals Top, and Middle and CENTER equal Center.
        /// </summary>
        TOP = Top, Middle = Center, CENTER = Center,
    }
}
