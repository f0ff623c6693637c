/*
 * Builds offset lines around FreeForms. The public Build collects the FreeForms under the given
 * objects in z-order through FreeFormOrderUtility, runs a fresh ShapeEngineC offset calculation
 * for each one, and turns every SVG path the engine returns into a new FreeForm.
 * FreeFormOffsetLineValue supplies the colours and stroke width of each new FreeForm: for each
 * setting it takes the caller's FreeFormOffsetLineParams value or the source FreeForm's own value,
 * according to the matching Use flag. FreeFormOffsetLineResult carries the outcome: on success the
 * ordered sources and all targets, on failure only an error code. The first failing FreeForm stops
 * the whole run.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Geometry;
using MathNet.Numerics.Statistics;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// FreeFormオフセットラインの構築結果を表す。
    /// </summary>
    public class FreeFormOffsetLineResult
    {
        /// <summary>アクション成功の真偽値を取得</summary>
        public bool Success { get; }
        
        /// <summary>失敗時はエラータイプ、成功時はIrrelevant</summary>
        public FreeFormOffsetLineError Error { get; }
        
        /// <summary>Source FreeForms</summary>
        public IEnumerable<IFreeForm> Source { get; }
        
        /// <summary>Target FreeForms</summary>
        public IEnumerable<IFreeForm> Target { get; }
        
        /// <summary>
        /// Successのコンストラクタ。
        /// </summary>
        public FreeFormOffsetLineResult(IEnumerable<IFreeForm> source, IEnumerable<IFreeForm> target)
            : this(true, FreeFormOffsetLineError.None)
        {
            // Only this success constructor sets Source and Target, so a failed result leaves both
            // null.
            this.Source = source;
            this.Target = target;
        }

        /// <summary>
        /// 失敗時のコンストラクタ。
        /// </summary>
        public FreeFormOffsetLineResult(FreeFormOffsetLineError error)
            : this(false, error)
        {
        }

        /// <summary>
        /// Both public constructors chain here, so Success and Error are set together.
        /// </summary>
        private FreeFormOffsetLineResult(bool success, FreeFormOffsetLineError error)
        {
            this.Success = success;
            this.Error = error;
        }
    }

    /// <summary>
    /// FreeFormオフセットラインをアレンジするためのパラメータを表す。
    /// </summary>
    public class FreeFormOffsetLineParams
    {
        /// <summary>
        /// オリジナル輪郭としての塗りつぶし色。
        /// </summary>
        public long FillColor { get; set; }

        /// <summary>
        /// FillColorを優先して使用するか否か。
        /// </summary>
        public bool UseFillColor { get; set; }

        /// <summary>
        /// オリジナル輪郭としての輪郭線色。
        /// </summary>
        public long StrokeColor { get; set; }

        /// <summary>
        /// StrokeColorを優先して使用するか否か。
        /// </summary>
        public bool UseStrokeColor { get; set; }

        /// <summary>
        /// StrokeThicknessを優先して使用するか否か。
        /// </summary>
        public bool UseStrokeThickness { get; set; }

        /// <summary>
        /// オリジナル輪郭としてのストローク幅。
        /// </summary>
        public int StrokeThickness { get; set; } = 1;
    }

    /// <summary>
    /// FreeFormオフセットラインを構築するための構築。
    /// </summary>
    public class FreeFormOffsetLineBuilder
    {
        /// <summary>ScanCanvasマネージャ</summary>
        private IManager manager;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        public FreeFormOffsetLineBuilder(IManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// 必要なオフセットラインを構築する。
        /// </summary>
        /// <param name="source">オフセットラインを構築する元となるオブジェクト</param>
        /// <param name="spacing">オフセットラインを作成する距離</param>
        /// <param name="offsetDirection">オフセットラインを作成する方向</param>
        /// <param name="offsetOuteronly">オフセットラインの出力方法</param>
        /// <param name="offsetCornerType">オフセットラインの角の出力方法</param>
        /// <returns>結果</returns>
        public FreeFormOffsetLineResult Build(IEnumerable<IScanCanvasObject> source, double spacing, OffsetDirection offsetDirection, bool offsetOuteronly, OffsetCornerType offsetCornerType)
        {
            // All three Use flags are false, so every generated FreeForm copies its fill colour,
            // stroke colour and stroke width from the FreeForm it was offset from, and the colour
            // and thickness values left at their defaults are not read.
            FreeFormOffsetLineParams offsetLineParams = new FreeFormOffsetLineParams()
            {
                UseFillColor = false,
                UseStrokeColor = false,
                UseStrokeThickness = false,
            };

            return this.Build(source, spacing, offsetDirection, offsetOuteronly, offsetCornerType, offsetLineParams);
        }

        /// <summary>
        /// 必要なオフセットラインを構築する。
        /// </summary>
        /// <param name="source">オフセットラインを構築する元となるオブジェクト</param>
        /// <param name="spacing">オフセットラインを作成する距離</param>
        /// <param name="offsetDirection">オフセットラインを作成する方向</param>
        /// <param name="offsetOuteronly">オフセットラインの出力方法</param>
        /// <param name="offsetCornerType">オフセットラインの角の出力方法</param>
        /// <param name="offsetLineParams">オフセットラインの各種パラメータ</param>
        /// <returns>結果</returns>
        public FreeFormOffsetLineResult Build(IEnumerable<IScanCanvasObject> source, double spacing, OffsetDirection offsetDirection, bool offsetOuteronly, OffsetCornerType offsetCornerType, FreeFormOffsetLineParams offsetLineParams)
        {
            var sortedFreeForms = FreeFormOrderUtility.GetSortedFreeForms(manager, source);
            // An empty selection fails with ErrS22 before any engine is created. So does a
            // selection whose groups hold no FreeForms.
            if (sortedFreeForms.Count() < 1)
            {
                return new FreeFormOffsetLineResult(FreeFormOffsetLineError.ErrS22);
            }

            // Collects the offset results of all FreeForms in the order they are processed.
            var targetFreeForms =
                new List<IFreeForm>();

            foreach (var freeForm in sortedFreeForms)
            {
                // A new engine is made for each FreeForm, so nothing added to one engine's piece
                // list is seen by the next FreeForm's calculation.
                var engine = new ShapeEngineC();
                // Only the spacing is converted, through UnitConverter.SCToMM. Direction,
                // outer-only flag and corner type are handed over unchanged.
                engine.m_dOffsetSpacing =
                    UnitConverter.SCToMM(spacing);
                engine.m_OffsetDirection = offsetDirection;
                engine.m_OffsetOuteronly = offsetOuteronly;
                engine.m_OffsetCornerType = offsetCornerType;

                var result = Build(this.manager, engine, freeForm, offsetLineParams);
                // The first failure is returned as it is, and the targets gathered for earlier
                // FreeForms are discarded.
                if (!result.Success)
                {
                    return result;
                }

                targetFreeForms.AddRange(result.Target);
            }

            // Source is the sorted sequence from GetSortedFreeForms, so callers see the FreeForms
            // in the order they were processed.
            return new FreeFormOffsetLineResult(sortedFreeForms, targetFreeForms);
        }

        /// <summary>
        /// ShapeEngineCを使用して、必要なオフセットラインを形成する。
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        /// <param name="engine">ShapeEngineC</param>
        /// <param name="freeForm">FreeForm</param>
        /// <param name="offsetLineParams">オフセットラインの各種生成用パラメータ</param>
        /// <returns>結果</returns>
        private static FreeFormOffsetLineResult Build(IManager manager, ShapeEngineC engine, IFreeForm freeForm, FreeFormOffsetLineParams offsetLineParams)
        {
            // The FreeForm is converted into engine pieces and appended to the engine's input
            // list; this must happen before CreateOffsetLine reads that list.
            engine.m_FPieceArrayList.AddRange(ShapeEngineUtility.CreatePieces(new[] { freeForm }, true));

            var svgCommandHeader = new SVGCommandHeader();
            var afterSVGElems = new List<SVGElement>();

            // The engine reports success and any error code through svgCommandHeader, and it
            // writes its output elements into afterSVGElems.
            engine.CreateOffsetLine(ref svgCommandHeader, ref afterSVGElems);

            if (!svgCommandHeader.bSuccess)
            {
                // Only the ErrS06 and ErrS13 messages map to specific errors. Any other failure
                // message still produces a failed result, but with Error set to None.
                if (svgCommandHeader.message == "ErrS06")
                {
                    return new FreeFormOffsetLineResult(FreeFormOffsetLineError.ErrS06);
                }
                else if (svgCommandHeader.message == "ErrS13")
                {
                    return new FreeFormOffsetLineResult(FreeFormOffsetLineError.ErrS13);
                }

                return new FreeFormOffsetLineResult(FreeFormOffsetLineError.None);
            }

            // Groups are flattened with ExpandGroup and only path elements are kept, so each path
            // becomes one FreeForm however deeply it is nested. Other element kinds produce
            // nothing.
            var list = afterSVGElems
                .SelectMany(e => e.ExpandGroup<SVGElement, SVGGroupAttr>(g => g.elements).OfType<SVGPathAttr>())
                .Select(elem => CreateFreeForm(manager, freeForm, elem.d, offsetLineParams))
                .ToList();

            // Source is left null because the public Build reads only Target from this result and
            // supplies Source itself.
            return new FreeFormOffsetLineResult(null, list);
        }

        /// <summary>
        /// オフセットラインであることを考慮して、
        /// 指定のFreeFormからFreeFormを作成する。
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        /// <param name="originalFreeForm">生成プロセスを構成する起点FreeForm</param>
        /// <param name="d">SVGパスデータ</param>
        /// <param name="offsetLineParams">生成用パラメータ</param>
        /// <returns>作成したFreeForm</returns>
        private static IFreeForm CreateFreeForm(IManager manager, IFreeForm originalFreeForm, string d, FreeFormOffsetLineParams offsetLineParams)
        {
            // Fill, stroke colour and thickness are resolved through FreeFormOffsetLineValue. Line
            // type and cut/draw mode are always copied from the original FreeForm, whatever the
            // parameters hold.
            var value = new FreeFormOffsetLineValue(originalFreeForm, offsetLineParams);
            var fillColor = value.FillColor;
            var strokeColor = value.StrokeColor;
            var strokeThickness = value.StrokeThickness;
            var line = originalFreeForm.LineProp.Line;
            var cutDraw = originalFreeForm.LineProp.CutDraw;

            var ff = FreeFormBuilder.BuildFromSvgPathData(manager, d, fillColor, strokeColor, strokeThickness);
            ff.LineProp.Line = line;
            ff.LineProp.CutDraw = cutDraw;
            return ff;
        }
    }

    /// <summary>
    /// FreeFormオフセットラインを生成するためにユーザが入力した値を管理する。
    /// ユーザから入力された値が空になる場合、ユーザから入力された値を使わずに、
    /// 元となるFreeForm側の値を使用するように代替する。
    /// </summary>
    internal class FreeFormOffsetLineValue
    {
        /// <summary>生成の起点となったFreeForm</summary>
        private IFreeForm freeForm;
        
        /// <summary>FreeFormオフセットライン生成用パラメータ</summary>
        private FreeFormOffsetLineParams offsetLineParams;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="freeForm">生成の起点となったFreeForm</param>
        /// <param name="offsetLineParams">FreeFormオフセットライン生成用パラメータ</param>
        internal FreeFormOffsetLineValue(IFreeForm freeForm, FreeFormOffsetLineParams offsetLineParams)
        {
            this.freeForm = freeForm;
            this.offsetLineParams = offsetLineParams;
        }

        /// <summary>
        /// 生成するFreeFormのFillColorを取得。
        /// </summary>
        public long FillColor
        {
            get
            {
                // With UseFillColor false the source's OriginalFillColor is returned and the
                // FillColor parameter is ignored. With the flag true and FillColor 0, the result
                // gets 0 rather than the source colour.
                if (!this.offsetLineParams.UseFillColor)
                {
                    return this.freeForm.OriginalFillColor;
                }

                return this.offsetLineParams.FillColor;
            }
        }

        /// <summary>
        /// 生成するFreeFormのStrokeColorを取得。
        /// </summary>
        public long StrokeColor
        {
            get
            {
                // Same rule as FillColor: the parameter value is used only when UseStrokeColor is
                // true, otherwise the source's OriginalStrokeColor is returned.
                if (!this.offsetLineParams.UseStrokeColor)
                {
                    return this.freeForm.OriginalStrokeColor;
                }

                return this.offsetLineParams.StrokeColor;
            }
        }

        /// <summary>
        /// 生成するFreeFormのStrokeThicknessを取得。
        /// </summary>
        public int StrokeThickness
        {
            get
            {
                // With UseStrokeThickness false the source's StrokeThickness is returned, even
                // though the parameter defaults to 1. Only when the flag is true is that 1, or the
                // caller's value, applied.
                if (!this.offsetLineParams.UseStrokeThickness)
                {
                    return this.freeForm.StrokeThickness;
                }

                return this.offsetLineParams.StrokeThickness;
            }
        }
    }

}
