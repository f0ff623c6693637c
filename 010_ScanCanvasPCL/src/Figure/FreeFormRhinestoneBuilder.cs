/*
 * Generates rhinestone layouts from FreeForms with ShapeEngineC. Build sorts the selected
 * FreeForms through FreeFormOrderUtility and skips those that are already RhinestoneFreeForm. For
 * each remaining FreeForm it asks one shared engine for circle data and turns the circles into new
 * FreeForms whose colours come from FreeFormRhinestoneValue. A source FreeForm that produced
 * circles is then restyled in place as a dashed guide line. BuildPerforating runs the same engine
 * with the Pierce pattern on a single FreeForm and returns the circle path segments instead of
 * FreeForms.
 */
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Misc;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// FreeFormラインストーン構築の操作結果を表す。
    /// </summary>
    public class FreeFormRhinestoneResult
    {
        /// <summary>アクション成功の真偽値を取得</summary>
        public bool Success { get; }
        
        /// <summary>失敗時はエラータイプ、成功時はIrrelevant</summary>
        public FreeFormRhinestoneError Error { get; }
        
        /// <summary>Source FreeForms</summary>
        public IEnumerable<IFreeForm> Source { get; }
        
        /// <summary>Target FreeForms</summary>
        public IEnumerable<IFreeForm> Target { get; }

        /// <summary>
        /// Successのコンストラクタ。
        /// </summary>
        public FreeFormRhinestoneResult(IEnumerable<IFreeForm> source, IEnumerable<IFreeForm> target)
            : this(true, FreeFormRhinestoneError.None)
        {
            // Only this success constructor sets Source and Target, so failed results leave both
            // null.
            this.Source = source;
            this.Target = target;
        }

        /// <summary>
        /// 失敗時のコンストラクタ。
        /// </summary>
        public FreeFormRhinestoneResult(FreeFormRhinestoneError error)
            : this(false, error)
        {
        }

        /// <summary>
        /// Both public constructors chain here, so Success and Error are set together.
        /// </summary>
        private FreeFormRhinestoneResult(bool success, FreeFormRhinestoneError error)
        {
            this.Success = success;
            this.Error = error;
        }
    }

    /// <summary>
    /// Outcome of BuildPerforating: success with path segments, or failure with a
    /// FreeFormRhinestoneError code.
    /// </summary>
    public class PerforatingResult
    {
        /// <summary>アクション成功の真偽値を取得</summary>
        public bool Success { get; }
        
        /// <summary>失敗時はエラータイプ、成功時はIrrelevant</summary>
        public FreeFormRhinestoneError Error { get; }

        /// <summary>
        /// Set only by the success constructor. It can still be null on success when the parsed SVG
        /// holds no SvgPathData as its first path entry.
        /// </summary>
        public PathSegmentCollections Result { get; }
        
        /// <summary>
        /// Successのコンストラクタ。
        /// </summary>
        public PerforatingResult(PathSegmentCollections result)
            : this(true, FreeFormRhinestoneError.None)
        {
            Result = result;
        }

        /// <summary>
        /// 失敗時のコンストラクタ。
        /// </summary>
        public PerforatingResult(FreeFormRhinestoneError error)
            : this(false, error)
        {
        }

        /// <summary>
        /// Both public constructors chain here, so Success and Error are set together.
        /// </summary>
        private PerforatingResult(bool success, FreeFormRhinestoneError error)
        {
            this.Success = success;
            this.Error = error;
        }
    }

    /// <summary>
    /// FreeFormラインストーン構築のために、ビルダーに指定できるパラメータ。
    /// </summary>
    public class FreeFormRhinestoneParams
    {
        /// <summary>
        /// FreeFormの塗りつぶし色。
        /// </summary>
        public long FillColor { get; set; }

        /// <summary>
        /// FillColorを優先して使用するか否か。
        /// </summary>
        public bool UseFillColor { get; set; }

        /// <summary>
        /// FreeFormの輪郭線色。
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
        /// FreeFormの輪郭線幅。
        /// </summary>
        public int StrokeThickness { get; set; } = 1;
    }

    /// <summary>
    /// FreeFormラインストーンを構築するための構築。
    /// </summary>
    public class FreeFormRhinestoneBuilder
    {
        /// <summary>ScanCanvasマネージャ</summary>
        private IManager manager;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        public FreeFormRhinestoneBuilder(IManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// 必要なラインストーンを構築する。
        /// </summary>
        /// <param name="source">ラインストーンを構築する元となるオブジェクト</param>
        /// <param name="arrrangementParam">RhinestoneArrrangementParam</param>
        /// <returns>結果</returns>
        public FreeFormRhinestoneResult Build(IEnumerable<IScanCanvasObject> source, RhinestoneArrrangementParam arrrangementParam)
        {
            // With all Use flags false, the generated circles take fill, stroke colour and width
            // from each source FreeForm. Each source that yields circles also has its stroke and
            // fill replaced by the guide colours.
            var rhinestoneParams = new FreeFormRhinestoneParams
            {
                UseFillColor = false,
                UseStrokeColor = false,
                UseStrokeThickness = false,
            };

            return this.Build(source, arrrangementParam, rhinestoneParams);
        }

        /// <summary>
        /// 必要なラインストーンを構築する。
        /// </summary>
        /// <param name="source">ラインストーンを構築する元となるオブジェクト</param>
        /// <param name="arrrangementParam">RhinestoneArrrangementParam</param>
        /// <param name="rhinestoneParams">FreeFormラインストーン構築のために、ビルダーに指定できるパラメータ</param>
        /// <returns>結果</returns>
        public FreeFormRhinestoneResult Build(IEnumerable<IScanCanvasObject> source, RhinestoneArrrangementParam arrrangementParam, FreeFormRhinestoneParams rhinestoneParams)
        {
            var sortedFreeForms = FreeFormOrderUtility.GetSortedFreeForms(manager, source);
            // An empty result from the order utility fails with ErrS23; this includes selected
            // groups that contain no FreeForms.
            if (!sortedFreeForms.Any())
            {
                return new FreeFormRhinestoneResult(FreeFormRhinestoneError.ErrS23);
            }

            var resultFreeForms = new List<IFreeForm>();
            // One engine holds the arrangement parameter for the whole run and receives the pieces
            // of each FreeForm in turn.
            ShapeEngineC engine = new ShapeEngineC();
            engine.RhinestoneArrrangeParam = arrrangementParam;
            foreach (var freeForm in sortedFreeForms)
            {
                // RhinestoneFreeForm instances contribute no circles, but they remain in the
                // Source of the returned result.
                if (freeForm is RhinestoneFreeForm)
                {
                    continue;
                }

                var result = Build(this.manager, engine, freeForm, rhinestoneParams);
                // The first failing FreeForm ends the run, and circles made for earlier FreeForms
                // are not returned. Those earlier sources have already been restyled as guide
                // lines by the private Build.
                if (!result.Success)
                {
                    return result;
                }

                resultFreeForms.AddRange(result.Target);
            }

            return new FreeFormRhinestoneResult(sortedFreeForms, resultFreeForms);
        }

        /// <summary>
        /// ShapeEngineCを使用して、必要なラインストーンを形成する。
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        /// <param name="engine">ShapeEngineC</param>
        /// <param name="freeForm">FreeForm</param>
        /// <param name="rhinestoneParams">FreeFormラインストーン構築のために、ビルダーに指定できるパラメータ</param>
        /// <returns>結果</returns>
        private static FreeFormRhinestoneResult Build(IManager manager, ShapeEngineC engine, IFreeForm freeForm, FreeFormRhinestoneParams rhinestoneParams)
        {
            // The FreeForm's pieces are appended to the shared engine's input list before the
            // rhinestone calculation reads it.
            engine.m_FPieceArrayList.AddRange(ShapeEngineUtility.CreatePieces(new[] { freeForm }, true));

            var svgCommandHeader = new SVGCommandHeader();
            var afterSVGElems = new List<SVGElement>();

            // Any exception thrown by the engine is reported as ErrS99 rather than propagated.
            try
            {
                engine.CreateRhinestoneData(ref svgCommandHeader, ref afterSVGElems);
            }
            catch
            {
                return new FreeFormRhinestoneResult(FreeFormRhinestoneError.ErrS99);
            }

            if (!svgCommandHeader.bSuccess)
            {
                // ErrS05 and ErrS07 keep their codes; any other failure message becomes ErrS99.
                if (svgCommandHeader.message == "ErrS05")
                {
                    return new FreeFormRhinestoneResult(FreeFormRhinestoneError.ErrS05);
                }

                if (svgCommandHeader.message == "ErrS07")
                {
                    return new FreeFormRhinestoneResult(FreeFormRhinestoneError.ErrS07);
                }

                return new FreeFormRhinestoneResult(FreeFormRhinestoneError.ErrS99);
            }

            // Only circle elements are kept. Each is written through ToSVGCircleStringWithDpi96Px,
            // and the strings are joined inside one svg element so that BuildFromSvg parses all
            // circles in one pass. With no circles the string is an empty svg element.
            var circleSVGStr = $"<svg>{string.Concat(afterSVGElems.OfType<SVGCircleAttr>().Select(e => e.ToSVGCircleStringWithDpi96Px()))}</svg>";
            var list = CreateCircleFreeForm(manager, freeForm, circleSVGStr, rhinestoneParams);
            // When no circles were generated, the source FreeForm is left unchanged and an empty
            // list is returned as a success.
            if (list.Count == 0)
            {
                return new FreeFormRhinestoneResult(null, list);
            }

            // The source is restyled only after circles exist. Its stroke and fill are replaced
            // only when the caller did not choose those colours for the circles.
            if (!rhinestoneParams.UseStrokeColor)
            {
                freeForm.SetStrokeColor(ColorTranslator.FromHtml("#FFCCCCCC").ToArgb());
            }

            if (!rhinestoneParams.UseFillColor)
            {
                freeForm.SetFillColor(ColorTranslator.FromHtml("#00000000").ToArgb());
            }

            // The source keeps its geometry but is drawn as a dashed guide. IsGuideLine is reached
            // through BaseFreeForm, so the source must be of that type.
            freeForm.LineProp.Line = LineProperty.LineType.DashedLine3_1;
            ((freeForm as BaseFreeForm)).IsGuideLine = true;
            return new FreeFormRhinestoneResult(null, list);
        }

        /// <summary>
        /// ラインストーンであることを考慮して、
        /// 指定のFreeFormからFreeFormを作成する。
        /// </summary>
        /// <param name="manager">ScanCanvasマネージャ</param>
        /// <param name="originalFreeForm">ラインストーンの起点となるFreeForm</param>
        /// <param name="circleSVGStr">描画用のSVG</param>
        /// <param name="rhinestoneParams">FreeFormラインストーン構築のために、ビルダーに指定できるパラメータ</param>
        /// <returns>作成したFreeForm</returns>
        private static List<IFreeForm> CreateCircleFreeForm(IManager manager, IFreeForm originalFreeForm, string circleSVGStr, FreeFormRhinestoneParams rhinestoneParams)
        {
            var list = new List<IFreeForm>();

            // Colours and thickness are resolved once and applied to every circle FreeForm parsed
            // from the SVG.
            var value = new FreeFormRhinestoneValue(originalFreeForm, rhinestoneParams);
            var fillColor = value.FillColor;
            var strokeColor = value.StrokeColor;
            var strokeThickness = value.StrokeThickness;

            var document = FreeFormBuilder.BuildFromSvg(manager, circleSVGStr);
            foreach (var ff in document.FreeForms)
            {
                ff.SetFillColor(fillColor);
                ff.SetStrokeColor(strokeColor);
                // Thickness is applied in the sc unit, and line type and cut mode are fixed
                // whatever the source uses. Each circle then gets its mouse handling registered
                // through the manager's SCObjectImpl.
                ff.SetStrokeThickness(strokeThickness, Geometry.UnitConverter.Unit.sc);
                ff.LineProp.Line = LineProperty.LineType.Line;
                ff.LineProp.CutDraw = LineProperty.CutDrawType.Cut;
                manager.SCObjectImpl.SetFreeFormFigureMouseEvent(ff);

                list.Add(ff);
            }

            return list;
        }

        /// <summary>
        /// 切り込み用の解析処理
        /// </summary>
        public static PerforatingResult BuildPerforating(IFreeForm freeForm)
        {
            // A fresh engine is set to the Pierce pattern with the FreeForm's own PierceSpacing.
            // Unlike Build, no colours are resolved and no FreeForms are created.
            var engine = new ShapeEngineC();
            engine.RhinestoneArrrangeParam = new RhinestoneArrrangementParam
            {
                ArrangeType = RhinestoneManager.ArrangementPatterns.Pierce,
                PierceSpacing = freeForm.PierceSpacing,
            };

            engine.m_FPieceArrayList.AddRange(ShapeEngineUtility.CreatePieces(new[] { freeForm }, true));

            var svgCommandHeader = new SVGCommandHeader();
            var afterSVGElems = new List<SVGElement>();

            try
            {
                engine.CreateRhinestoneData(ref svgCommandHeader, ref afterSVGElems);
            }
            catch
            {
                return new PerforatingResult(FreeFormRhinestoneError.ErrS99);
            }

            if (!svgCommandHeader.bSuccess)
            {
                // The error mapping matches Build: ErrS05 and ErrS07 keep their codes, and
                // anything else becomes ErrS99.
                if (svgCommandHeader.message == "ErrS05")
                {
                    return new PerforatingResult(FreeFormRhinestoneError.ErrS05);
                }

                if (svgCommandHeader.message == "ErrS07")
                {
                    return new PerforatingResult(FreeFormRhinestoneError.ErrS07);
                }

                return new PerforatingResult(FreeFormRhinestoneError.ErrS99);
            }

            var circleSVGStr = $"<svg>{string.Concat(afterSVGElems.OfType<SVGCircleAttr>().Select(e => e.ToSVGCircleStringWithDpi96Px()))}</svg>";
            // The circle SVG is parsed against the FreeForm's manager and only the first path data
            // entry is used. If that entry is missing or is not SvgPathData, the result is a
            // success with a null Result.
            var circleSVG = SvgParser.ParseXml(circleSVGStr, freeForm.Manager);
            return new PerforatingResult((circleSVG.PathDataList.FirstOrDefault() as SvgPathData)?.Segments);
        }
    }

    /// <summary>
    /// FreeFormラインストーンを生成するためにユーザが入力した値を管理する。
    /// ユーザから入力された値が空になる場合、ユーザから入力された値を使わずに、
    /// 元となるFreeForm側の値を使用するように代替する。
    /// </summary>
    internal class FreeFormRhinestoneValue
    {
        /// <summary>生成元のFreeForm</summary>
        private IFreeForm freeForm;
        
        /// <summary>RhinestoneParams</summary>
        private FreeFormRhinestoneParams rhinestoneParams;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="freeForm">生成元のFreeForm</param>
        /// <param name="rhinestoneParams">FreeFormラインストーン構築のために、ビルダーに指定できるパラメータ</param>
        internal FreeFormRhinestoneValue(IFreeForm freeForm, FreeFormRhinestoneParams rhinestoneParams)
        {
            this.freeForm = freeForm;
            this.rhinestoneParams = rhinestoneParams;
        }

        /// <summary>
        /// 生成するFreeFormのFillColorを取得。
        /// </summary>
        public long FillColor
        {
            get
            {
                // The parameter FillColor is returned only when UseFillColor is true; otherwise
                // the source's OriginalFillColor is used.
                if (!this.rhinestoneParams.UseFillColor)
                {
                    return this.freeForm.OriginalFillColor;
                }

                return this.rhinestoneParams.FillColor;
            }
        }

        /// <summary>
        /// 生成するFreeFormのStrokeColorを取得。
        /// </summary>
        public long StrokeColor
        {
            get
            {
                // The parameter StrokeColor is returned only when UseStrokeColor is true;
                // otherwise the source's OriginalStrokeColor is used.
                if (!this.rhinestoneParams.UseStrokeColor)
                {
                    return this.freeForm.OriginalStrokeColor;
                }

                return this.rhinestoneParams.StrokeColor;
            }
        }

        /// <summary>
        /// 生成するFreeFormのStrokeThicknessを取得。
        /// </summary>
        public int StrokeThickness
        {
            get
            {
                // With UseStrokeThickness false the source's StrokeThickness wins over the
                // parameter's default of 1.
                if (!this.rhinestoneParams.UseStrokeThickness)
                {
                    return this.freeForm.StrokeThickness;
                }

                return this.rhinestoneParams.StrokeThickness;
            }
        }
    }
}
