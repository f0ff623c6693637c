/*
 * Defines the canvas background layer: work and canvas areas, mat choice and sizing, grid, border,
 * ruler and align-mark display, background images and an ink drawing surface. The line-style,
 * change-operation and mat enums here have alias members that share numbers with earlier members,
 * so a value read back can match several names.
 */
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using System;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas
{
    /// <summary>
    /// Only two distinct values exist, Solid as 0 and Dash as 1; ShortDash and Dotted both equal
    /// Dash, so GridType set to Dotted reads back equal to Dash, and a switch can't list them as
    /// separate cases.
    /// </summary>
    public enum CanvasBackLineType
    {
        Solid,
        Dash,
        ShortDash = Dash, Dotted = Dash,
    }

    public interface ICanvasBack : IPanelWrapper
    {
        Rect WorkArea { get; }
        Rect WorkAreaFromCanvasOrigin { get; }
        Rect CanvasArea { get; }
        PathSegmentCollection WorkAreaGeometry { get; }
        Canvas.CanvasSizeInfo CurrentSizeInfo { get; }
        DoubleSize Margin { get; }

        bool GridVisible { get; set; }
        bool CutAreaVisible { set; get; }
        bool MatVisible { get; set; }
        bool AlignMarkVisible { set; get; }
        bool AlignMarkActuallyVisible { get; }
        long GridColor { get; set; }
        bool BorderVisible { set; get; }
        long BorderColor { set; get; }
        long BackColor { get; set; }
        CanvasBackLineType BorderType { get; set; }
        CanvasBackLineType GridType { get; set; }
        double StrokeThickness { get; }
        /// <summary>
        /// Write-only and nullable, so null is an accepted value; the width in effect is read
        /// through StrokeThickness instead.
        /// </summary>
        double? CustomStrokeThickness { set; }
        double GridSize { get; set; }
        Unit GridSizeUnit { get; set; }
        void SetGridSize(double size, Unit unit);

        CanvasMatType Type { get; set; }

        bool RulerVisible { get; set; }
        Unit RulerUnit { get; set; }
        RulerIndicaterPosition RulerIndicaterPositionForVertical { get; set; }
        int RulerScale { get; set; }

        DoublePoint TopLeft { get; }
        DoublePoint OriginOfPixel { get; }
        DoublePoint DistanceFromOrigin { get; }

        void Init();
        void CreateBackFactors(CanvasMatType type, DoubleSize size);

        void ChangedForRuler();
        void SetRulerUnit(Unit unit);

        void AddMat(CanvasMatType type, string filename, string resourceName);

        void AddMat(CanvasMatType type, string filename, string resourceName, double marginX, double marginY, Unit unit);
        void SetCanvasAlignMark(IShapeOperatorCanvas canvas);

        DoubleSize GetMatSize(CanvasMatType type);
        DoubleSize GetMatBackSize(CanvasMatType type);

        bool MatEnabled { get; }
        bool ContainsMatConfig(CanvasMatType type);

        DoubleSize GetRulerSize(bool needSC, bool force);

        /// <summary>
        /// DrawImage places an IBackgroundImage at the given left, top, width and height and
        /// returns an int, the type ClearImage(int id) takes, while the parameterless ClearImage
        /// picks no single id.
        /// </summary>
        int DrawImage(IBackgroundImage backgroundImage, double left, double top, double width, double height);

        void ClearImage(int id);
        void ClearImage();

        void CreateInkCanvas(double left, double top, double width, double height);
        /// <summary>
        /// Unlike ICanvasManager.ChangeInkCanvasMode, this declaration has no default arguments, so
        /// each caller passes width, height and color explicitly.
        /// </summary>
        void ChangeInkCanvasMode(ImageTrace.ImageTraceUtils.InkCanvasMode DrawMode, int drawWidth, int drawHeight, string drawColor);
        void ClearInkCanvas();

        event SCMouseEventHandler InkCanvasMouseLeftButtonUp;

        byte[] GetDrawData(int Width, int Height, float Xdpi, float Ydpi);
    }

    /// <summary>
    /// Values run from Move at 0 to Create at 7; each alias on the last line equals an earlier
    /// member, for example Resize, Aspect, ResizeObjectEnd and ResizeEditmodeEnd all equal Stretch
    /// (1), so a receiver can't tell which name was used.
    /// </summary>
    public enum ChangePropOperation
    {
        Move,
        Stretch,
        Rotate,
        Select,
        Deselect,
        Other,
        Change,
        Create,
        Resize = Stretch, Aspect = Stretch, SetValue = Change, MoveObjectEnd = Move, ResizeObjectEnd = Stretch, ResizeEditmodeEnd = Stretch, RotateObjectEnd = Rotate, RotateEditmodeEnd = Rotate,
    }

    /// <summary>
    /// Members are numbered in declaration order from None at 0, so Inch12P is 1 and Inch12L is 2;
    /// inserting a member before the aliases shifts the number of every later member wherever the
    /// numeric value is stored or compared.
    /// </summary>
    public enum CanvasMatType
    {
        None,
        Inch12P, Inch12L,
        Inch24P, Inch24L,
        A4P, A4L,
        LetterP, LetterL,
        PostCardP, PostCardL,
        Free,
        ImageTraceMat,
        RollFeederP, RollFeederL,
        A3P, A3L,
        LedgerP, LedgerL,
        FreeSizeRectangle, FreeSizeComplexTrapezoid,
        PlainPaper_210_297mm, PlainPaper_216_279mm, BlindTouch_216_279mm, Cut_216_279mm, PlainPaper_4inch, L_731x1016,
        NEW_FCM_BOTTOM_OR_COVER, NEW_FCM_TOP_OR_SEAL,
        MatW12, MatW24, ScanNCutDL6, Mat2_1220_610, Mat2_1220_1200, Mat2_610_1200, Mat_W12, Mat_W12_2, Mat_W12_3, Mat_W12_4, Mat_W12_5, Mat_W12_6, Mat_W24, Mat_W24_2, Mat_W24_3, Mat_W24_4,
        Inch12Portrait = Inch12P, Inch12Landscape = Inch12L, Inch24Portrait = Inch24P, Inch24Landscape = Inch24L, A4Portrait = A4P, A4Landscape = A4L, LetterPortrait = LetterP, LetterLandscape = LetterL, PostcardPortrait = PostCardP, PostcardLandscape = PostCardL, RollfeederPortrait = RollFeederP, RollfeederLandscape = RollFeederL, A3Portrait = A3P, A3Landscape = A3L, LedgerPortrait = LedgerP, LedgerLandscape = LedgerL,
        /// <summary>
        /// These aliases reuse values of the first members, for example A4H equals Inch12P and
        /// V12inch equals A4P, so a test against A4P also matches V12inch.
        /// </summary>
        A4H = Inch12P, FCM_A4H = Inch12L, A3H = Inch24P, FCM_A3H = Inch24L, V12inch = A4P, LeftHalf12inch = A4L, RightHalf12inch = LetterP, V12P_FCM1 = LetterL, V12P_FCM2 = PostCardP, V12P_FCM3 = PostCardL,
        MatForAutoOn = Free, OnBack = ImageTraceMat, ImageTrace = ImageTraceMat, MatForAutoOnMirror = RollFeederP, MatForAutoOnMirrorOnly = RollFeederL, V12P = A3P, V12P_90DEG = A3L, V12P_FCM1_90DEG = LedgerP, V12P_FCM2_90DEG = LedgerL,
        NormalSheetV = Free, NormalSheetF = Inch12P,
    }

    public interface IBackgroundImage
    {
        byte[] Source { get; }
        DoubleSize Size { get; }
    }
}
