/*
 * Builds IFreeForm objects in two ways: through a fluent builder that records lines, Bézier
 * curves, circles and rectangles, or through static factories that take segment collections, SVG
 * markup, SVG path or text data, or DXF text. The fluent methods share one pen position, endPoint.
 * Each new segment starts at endPoint and then moves it, and all segments go into the single
 * collection at figures.Figures[0]. SVG import parses the markup, can flatten groups, then walks
 * the items and turns each one into a text, path, image or group object. All creation goes through
 * the three Create overloads, which pick FreeForm or RhinestoneFreeForm.
 */
using ScanCanvas.Figure.Dxf;
using ScanCanvas.Figure.FreeFormShapes;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Figure.Svg.BasicShapes;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Misc;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// <see cref="IFreeForm"/>を構築するクラスを定義します。
    /// </summary>
    public class FreeFormBuilder
    {
        private DoublePoint startPoint;
        /// <summary>
        /// Current pen position: every segment-adding method starts its segment here and then moves
        /// it, so calls must come in drawing order.
        /// </summary>
        private DoublePoint endPoint;
        /// <summary>
        /// Every add method and Build index Figures[0] directly, so this collection must keep at
        /// least the one entry made in the constructor.
        /// </summary>
        private PathSegmentCollections figures; // 1つだけ
        private FigureType figureType;
        private string base64Image;

        /// <summary>
        /// <paramref name="figureType"/>に指定した内容で、<see cref="FreeFormBuilder"/>の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="figureType">構築する図形の種類。</param>
        /// <param name="base64Image"><paramref name="figureType"/>が<see cref="FigureType.image"/>の場合にのみ使用する。ビットマップのBase64文字列。</param>
        public FreeFormBuilder(FigureType figureType, string base64Image = "")
        {
            this.startPoint = new DoublePoint(0, 0);
            // Until AddStart is called, the pen sits at the origin, so a first AddLine(5, 5)
            // records a line from (0,0) to (5,5).
            this.endPoint = this.startPoint;
            this.figures = new PathSegmentCollections();
            // Creating the single open collection here means Figures[0] always exists and needs no
            // null or count check later.
            this.figures.Figures.Add(new PathSegmentCollection(new List<IFreeFormSegment>(), false));
            this.figureType = figureType;
            this.base64Image = base64Image;
        }

        /// <summary>
        /// 座標設定した座標に移動しパスの開始点を登録します。
        /// </summary>
        /// <param name="pos">開始点の座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddStart(DoublePoint pos)
        {
            return AddStart(pos.X, pos.Y);
        }

        /// <summary>
        /// 現在の座標から指定した座標まで直線を追加します。
        /// </summary>
        /// <param name="pos">登録する直線への終点の座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddLine(DoublePoint pos)
        {
            return AddLine(pos.X, pos.Y);
        }

        /// <summary>
        /// 現在の座標から指定した座標まで矩形を追加します。
        /// 矩形は現在の座標と指定した座標を対角線とした矩形が追加されます。
        /// </summary>
        /// <param name="pos">矩形の対角点。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddRectangle(DoublePoint pos)
        {
            return AddRectangle(pos.X, pos.Y);
        }

        /// <summary>
        /// 座標設定した座標に移動しパスの開始点を登録します。
        /// </summary>
        /// <param name="x">移動先のX座標。</param>
        /// <param name="y">移動先のY座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddStart(double x, double y)
        {
            // Only the pen moves; no segment is added and no new figure is started, so
            // AddStart(10,10).AddLine(20,10) records one line from (10,10) to (20,10) in the same
            // collection.
            this.startPoint = new DoublePoint(x, y);
            this.endPoint = this.startPoint;
            return this;
        }

        /// <summary>
        /// 現在の座標から指定した座標まで直線を追加します。
        /// </summary>
        /// <param name="x">直線への終点のX座標。</param>
        /// <param name="y">直線への終点のY座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddLine(double x, double y)
        {
            // The line's end becomes the start of whatever segment is added next.
            DoublePoint newStart = new DoublePoint(x, y);
            this.figures.Figures[0].Add(new Line(this.endPoint, newStart));
            this.endPoint = newStart;
            return this;
        }

        /// <summary>
        /// 現在の座標から指定した座標にベジェ曲線を追加します。
        /// </summary>
        /// <param name="cx1">1つ目の制御点のX座標。</param>
        /// <param name="cy1">1つ目の制御点のY座標。</param>
        /// <param name="cx2">2つ目の制御点のX座標。</param>
        /// <param name="cy2">2つ目の制御点のY座標。</param>
        /// <param name="x2">ベジェ曲線への終点のX座標。</param>
        /// <param name="y2">ベジェ曲線への終点のY座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddBezier(
            double cx1, double cy1,
            double cx2, double cy2,
            double x2, double y2)
        {
            // The curve runs from the current pen position through both control points to (x2,y2),
            // which becomes the new pen position.
            DoublePoint newStart = new DoublePoint(x2, y2);
            this.figures.Figures[0].Add(
                new Bezier(
                    this.endPoint,
                    new DoublePoint(cx1, cy1),
                    new DoublePoint(cx2, cy2),
                    newStart));
            this.endPoint = newStart;
            return this;
        }

        /// <summary>
        /// 現在の座標から指定した座標まで円を追加します。
        /// 円は現在の座標と指定した座標を対角線とした矩形に内接する円が追加されます。
        /// </summary>
        /// <param name="x2">円の対角点のX座標。</param>
        /// <param name="y2">円の対角点のY座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddCircle(double x2, double y2)
        {
            // The circle fits the rectangle spanned by the pen and (x2,y2). The pen then moves to
            // the right edge at mid-height: from (0,0) with (10,4), the new position is (10,2).
            this.figures.Figures[0].Add(FreeFormCircle.Create(this.endPoint.X, this.endPoint.Y, x2, y2), true);
            this.startPoint = new DoublePoint(Math.Max(this.endPoint.X, x2), (this.endPoint.Y + y2) / 2);
            this.endPoint = this.startPoint;
            return this;
        }

        /// <summary>
        /// 現在の座標から指定した座標まで矩形を追加します。
        /// 矩形は現在の座標と指定した座標を対角線とした矩形が追加されます。
        /// </summary>
        /// <param name="x2">矩形の対角点のX座標。</param>
        /// <param name="y2">矩形の対角点のY座標。</param>
        /// <returns>このインスタンスの新しい参照。</returns>
        public FreeFormBuilder AddRectangle(double x2, double y2)
        {
            // Normalising the corners makes the argument order irrelevant: a pen at (10,2) with
            // (4,8) gives min (4,2) and max (10,8).
            double minx = Math.Min(this.endPoint.X, x2);
            double miny = Math.Min(this.endPoint.Y, y2);
            double maxx = Math.Max(this.endPoint.X, x2);
            double maxy = Math.Max(this.endPoint.Y, y2);
            // The four edges run (maxx,maxy) → (minx,maxy) → (minx,miny) → (maxx,miny) →
            // (maxx,maxy), each starting where the previous one ended.
            this.figures.Figures[0].Add(
                new[] {
                    new Line(maxx, maxy, minx, maxy),
                    new Line(minx, maxy, minx, miny),
                    new Line(minx, miny, maxx, miny),
                    new Line(maxx, miny, maxx, maxy)
                },
                true);
            // After this, startPoint is the first corner and endPoint is (maxx,miny), the start of
            // the fourth edge, so a following AddLine begins from that corner.
            this.startPoint = new DoublePoint(maxx, maxy);
            this.endPoint = new DoublePoint(maxx, miny);
            return this;
        }

        /// <summary>
        /// 登録された直線とベジェ曲線の形状で<see cref="IFreeForm"/>を作成します。
        /// </summary>
        /// <param name="manager">作成したフリーフォームを管理するIManager。</param>
        /// <param name="needMessage">メッセージを表示するかどうか。</param>
        /// <returns>作成された<see cref="IFreeForm"/>。</returns>
        /// <exception cref="ArgumentException">直線・ベジェ曲線が登録されていません。</exception>
        public IFreeForm Build(IManager manager, bool needMessage = true)
        {
            // Only the path type needs segments. The image type skips this check and builds from
            // base64Image whatever was added.
            if (this.figureType == FigureType.path && this.figures.Figures[0].Count == 0)
            {
                throw new ArgumentException("直線・ベジェ曲線が登録されていません。");
            }

            // Only FigureType.path uses the recorded segments; every other type goes to the Base64
            // image overload.
            return this.figureType == FigureType.path ?
                FreeFormBuilder.Create(manager, needMessage, this.figures) :
                FreeFormBuilder.Create(manager, needMessage, this.base64Image);
        }

        /// <summary>
        /// 引数で指定された直線とベジェ曲線の形状で<see cref="IFreeForm"/>を作成します。
        /// </summary>
        /// <param name="manager">作成したフリーフォームを管理するIManager。</param>
        /// <param name="figures">出力する<see cref="IFreeForm"/>を作成するために使用する座標群。</param>
        /// <param name="needMessage">メッセージを表示するかどうか。</param>
        /// <param name="freeFormType">作成するフリーフォームの種類。</param>
        /// <param name="stoneSize"><paramref name="freeFormType"/>が<see cref="FreeFormType.FreeForm"/>以外の場合に、<see cref="RhinestoneFreeForm"/>の石のサイズとして使用する値。</param>
        /// <returns>作成された<see cref="IFreeForm"/>。</returns>
        /// <exception cref="ArgumentException">直線・ベジェ曲線が登録されていません。</exception>
        public static IFreeForm Build(IManager manager, PathSegmentCollections figures,
            bool needMessage = true,
            FreeFormType freeFormType = FreeFormType.FreeForm, int stoneSize = 0)
        {
            // Only the first figure is checked for emptiness. A collection whose first figure is
            // empty is rejected even if later figures hold segments.
            if (figures.Figures[0].Count == 0)
            {
                throw new ArgumentException("直線・ベジェ曲線が登録されていません。");
            }

            IFreeForm shape;
            // FreeFormType.FreeForm gives a plain FreeForm; any other value gives a
            // RhinestoneFreeForm that uses stoneSize.
            if (freeFormType == FreeFormType.FreeForm)
            {
                shape = FreeFormBuilder.Create(manager, needMessage, figures);
            }
            else
            {
                shape = FreeFormBuilder.Create(manager, needMessage, figures, stoneSize);
            }

            return shape;
        }

        /// <summary>
        /// 個々の<see cref="IFreeForm"/>に分解せずにSVGでフリーフォームを構築します。
        /// </summary>
        /// <param name="manager">作成したフリーフォームを管理するIManager。</param>
        /// <param name="svg">SVG形式のマーク文字列。</param>
        /// <param name="createGroup">グループを生成するかどうか。</param>
        /// <returns>構築されたフリーフォームと、構築中に起こったエラー。</returns>
        public static SvgBuildResult BuildFromSvg(IManager manager, string svg, bool createGroup = false)
        {
            // Message 203 is ignored while importing. The finally block removes it again even if
            // parsing or object creation throws, so the suppression never outlasts this call.
            manager.MessageCenter.AddIgnore(new[] { 203 });
            try
            {
                List<IScanCanvasObject> result = new List<IScanCanvasObject>();
                // Parse errors come back as data and are copied into the result, not thrown.
                SvgParseResult parseResult = SvgParser.ParseXml(svg, manager);
                SvgPathDataList pathDataList = parseResult.PathDataList;

                // グループを生成しない場合は、グループを解除する
                if (!createGroup)
                {
                    // When groups are not wanted, the list is replaced by its Ungroup result
                    // before any object is created.
                    pathDataList = pathDataList.Ungroup();
                }

                // オブジェクト生成
                CreateObject(result, pathDataList, manager);

                // SetNeedAdjustPositionIfNeeded
                SetNeedAdjustPositionIfNeeded(pathDataList, manager);


                // Objects come back in the order CreateObject appended them, along with the
                // parser's error.
                return new SvgBuildResult(result.ToArray(), parseResult.Error);
            }
            finally
            {
                manager.MessageCenter.RemoveIgnore(new[] { 203 });
            }

        }

        /// <summary>
        /// Dxf形式からフリーフォームを構築します。
        /// </summary>
        /// <param name="manager">作成したフリーフォームを管理するIManager</param>
        /// <param name="dxf">Dxf形式の文字列</param>
        /// <param name="getScale">指定倍率めいっぱいで貼付する場合に、拡大率を返すFunc</param>
        /// <returns>構築されたフリーフォームと、構築中に起こったエラー。</returns>
        public static SvgBuildResult BuildFromDxf(IManager manager, string dxf, Func<double> getScale)
        {
            // The same suppression of message 203 as in SVG import applies while the DXF builder
            // runs; getScale is passed through unchanged.
            manager.MessageCenter.AddIgnore(new[] { 203 });

            try
            {
                return FreeFormDxfBuilder.Build(manager, dxf, getScale);
            }
            finally
            {
                manager.MessageCenter.RemoveIgnore(new[] { 203 });
            }
        }

        /// <summary>
        /// Sets the canvas flag at most once and stops at the first SvgPathData that asks for it.
        /// It looks only at the given sequence and does not walk into a group's Items.
        /// </summary>
        private static void SetNeedAdjustPositionIfNeeded(IEnumerable<ISvgPathData> list, IManager manager)
        {
            foreach (ISvgPathData data in list)
            {
                if (data is SvgPathData && ((data as SvgPathData).NeedAdjustPosition))
                {
                    manager.CanvasManager.NeedAdjustPosition = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Dispatch is by runtime type, checked in the order text, path, image, group. Items of any
        /// other type are skipped without error. Output keeps input order.
        /// </summary>
        private static void CreateObject(List<IScanCanvasObject> result, IEnumerable<ISvgPathData> list, IManager manager)
        {
            foreach (ISvgPathData data in list)
            {
                if (data is SvgTextData)
                {
                    AddTextForm(result, data as SvgTextData, manager);
                }
                else if (data is SvgPathData)
                {
                    AddFreeForm(result, data as SvgPathData, manager);
                }
                else if (data is SvgImageData)
                {
                    AddImageForm(result, data as SvgImageData, manager);
                }
                else if (data is SvgPathDataGroup)
                {
                    AddGroup(result, data as SvgPathDataGroup, manager);
                }
            }
        }

        /// <summary>
        /// Children are built into a separate list through a recursive CreateObject, so nested
        /// groups become nested IGroup objects. Only the wrapping group is added to the caller's
        /// list, and a group with no items still produces an empty IGroup.
        /// </summary>
        private static void AddGroup(List<IScanCanvasObject> result, SvgPathDataGroup svgPathDataGroup, IManager manager)
        {
            // グループの中身のオブジェクトを追加
            List<IScanCanvasObject> result2 = new List<IScanCanvasObject>();
            CreateObject(result2, svgPathDataGroup.Items, manager);

            IGroup group = manager.GroupManager.Create("", true, true, GroupType.Asset, null);
            foreach (IScanCanvasObject obj in result2)
            {
                group.Add(obj);
            }
            result.Add(group);
        }

        private static void AddFreeForm(List<IScanCanvasObject> list, SvgPathData data, IManager manager)
        {
            IFreeForm freeForm;
            string stoneSize = data.StoneSize;
            // The comparison is exact and case-sensitive, so only the string "true" forces stone
            // size "1" and turns the shape into a rhinestone form.
            if (data.Piercing == "true")
            {
                stoneSize = "1";
            }

            // フリーフォームの初期処理
            if (string.IsNullOrEmpty(stoneSize))
            {
                freeForm = FreeFormBuilder.Create(manager, true, data.Segments);
            }
            else
            {
                freeForm = FreeFormBuilder.Create(manager, true, data.Segments, int.Parse(stoneSize));
            }

            freeForm.FillColor = data.FillColor;
            freeForm.StrokeColor = data.StrokeColor;
            freeForm.SetStrokeThickness(data.StrokeThickness, Unit.sc);
            // Pierced forms are always drawn as perforating, whatever cut type the SVG gave.
            freeForm.LineProp.CutDraw = freeForm.IsPierce ? LineProperty.CutDrawType.Perforating : data.CutDrawType;
            freeForm.Visible = data.Visible;
            // An explicit line type wins over the dash-array flag. With neither, the form keeps
            // its default line type.
            if (data.LineType != null)
            {
                freeForm.LineProp.Line = (LineProperty.LineType)data.LineType;
            }
            else if (data.StrokeDasharray)
            {
                freeForm.LineProp.Line = LineProperty.LineType.DashedLine3_1;
            }

            list.Add(freeForm);
        }

        private static void AddImageForm(List<IScanCanvasObject> list, SvgImageData data, IManager manager)
        {
            IFreeForm freeForm;

            // The image is created at its natural size and moved to the SVG x/y first, so all
            // later fitting uses that top-left corner.
            freeForm = FreeFormBuilder.Create(manager, true, data.Base64Image);

            double w = data.Width;
            double h = data.Height;
            freeForm.Move(data.X, data.Y, Unit.sc);
            // With alignment None, the image is stretched non-uniformly to exactly w×h.
            if (data.PreserveAspectRatio.Align == SvgAspectRatioType.None)
            {
                freeForm.StretchBySize(w, h, PointPosition.TopLeft, Unit.sc);
            }
            else
            {
                // Slice takes the larger scale so the image covers the box; otherwise the smaller
                // one makes it fit. Example: a 200×100 image in a 100×100 box gives scaleX 0.5 and
                // scaleY 1, so fitting gives 100×50 and covering gives 200×100.
                double scaleX = w / freeForm.Width;
                double scaleY = h / freeForm.Height;
                double scale = data.PreserveAspectRatio.Option == SvgAspectRatioOptionType.Slice ?
                    Math.Max(scaleX, scaleY) : Math.Min(scaleX, scaleY);

                freeForm.StretchBySize(freeForm.Width * scale, freeForm.Height * scale, PointPosition.TopLeft, Unit.sc);
                double dx = 0;
                double dy = 0;
                // Max alignment uses the whole leftover space, Min uses none, and any other value
                // uses half. In the fitted 100×50 example, a mid Y alignment gives dy = (100−50)/2
                // = 25.
                if (data.PreserveAspectRatio.XAlign == SvgAspectRatioAlignType.Max)
                {
                    dx = w - freeForm.Width;
                }
                else if (data.PreserveAspectRatio.XAlign != SvgAspectRatioAlignType.Min)
                {
                    dx = (w - freeForm.Width) / 2;
                }

                if (data.PreserveAspectRatio.YAlign == SvgAspectRatioAlignType.Max)
                {
                    dy = h - freeForm.Height;
                }
                else if (data.PreserveAspectRatio.YAlign != SvgAspectRatioAlignType.Min)
                {
                    dy = (h - freeForm.Height) / 2;
                }

                // When fitting, the image is moved inside the box. Otherwise it stays put and
                // ClipImage gets the negated offsets: covering 200×100 with a mid X alignment
                // gives dx = −50, so the clip starts at 50.
                if (data.PreserveAspectRatio.Option == SvgAspectRatioOptionType.Meet)
                {
                    freeForm.MoveBy(dx, dy, Unit.sc);
                }
                else
                {
                    freeForm.Figure.ClipImage(-dx, -dy, w, h);
                }
            }

            var mat = data.Transform;
            // The matrix is passed in SVG a,b,c,d order (m00, m10, m01, m11). Only the translation
            // column is converted from pixels to sc units, because the linear part has no units.
            // The cast to BaseFreeForm on the next line assumes Create returned that type.
            freeForm.Figure.ApplyMatrixTransform(mat[0, 0], mat[1, 0], mat[0, 1], mat[1, 1], PixelToDPI96SC(mat[0, 2]), PixelToDPI96SC(mat[1, 2]));
            (freeForm as BaseFreeForm).ForceClearCache();

            // Visibility is applied after the transform and cache reset, as the last step before
            // the form is added.
            freeForm.Visible = data.Visible;

            list.Add(freeForm);
        }

        private static void AddTextForm(List<IScanCanvasObject> list, SvgTextData data, IManager manager)
        {
            // Text whose glyph outline cannot be built returns null and is left out, so the result
            // can hold fewer objects than the SVG had items.
            var freeForm = FreeFormBuilder.BuildFromSvgTextPathData(manager, data);
            if (freeForm != null)
            {
                list.Add(freeForm);
            }
        }

        /// <summary>
        /// 個々の<see cref="IFreeForm"/>に分解せずにSVGのPathデータからフリーフォームを構築します。
        /// </summary>
        /// <param name="manager">作成したフリーフォームを管理するIManager。</param>
        /// <param name="d">SVG形式のPathデータ文字列。</param>
        /// <param name="fill">フリーフォームの塗りつぶし色。</param>
        /// <param name="stroke">フリーフォームの線色。</param>
        /// <param name="strokeWidth">フリーフォームの線の幅。</param>
        /// <returns>構築されたフリーフォーム。</returns>
        public static IFreeForm BuildFromSvgPathData(IManager manager, string d, long fill, long stroke, int strokeWidth)
        {
            // Parses the d attribute together with the given colours and width, then builds the
            // form through the same helper used for text.
            SvgPathData data = SvgParser.ParsePathDataDAttr(d, fill, stroke, strokeWidth);
            return SvgPathDataListToFreeForm(manager, data);
        }

        /// <summary>
        /// Note that this changes the caller's TextPath.FontName to the converted name before any
        /// geometry is made.
        /// </summary>
        private static PathSegmentCollections CreateSegments(IManager manager, TextPath textPath)
        {
            // SVGを開くときはDefault(Arial)で開くようにする。
            // 書くときは元のフォント名で保存する。（SVG保存時にTextPathで変換している）
            textPath.FontName = Global.SvgFontCompatibilityConverter.Convert(textPath.FontName);

            try
            {

                // Both a null glyph collection and any exception become null, which callers treat
                // as "skip this text".
                GlyphCollection glyphCollection = manager.TextGeometryCreator.CreateGeometryString(textPath, Global.WindowsDefaultTextBoxFont);
                if (glyphCollection == null)
                {
                    return null;
                }

                // 外形線取得
                return new PathSegmentCollections(glyphCollection.Figures.SelectMany(f => f.Figures));
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// 個々の<see cref="IFreeForm"/>に分解せずにSVGのTextPathデータからフリーフォームを構築します。
        /// </summary>
        /// <param name="manager">作成したフリーフォームを管理するIManager。</param>
        /// <param name="data">SVG形式のTextPathデータ。</param>
        /// <returns>構築されたフリーフォーム。</returns>
        public static IFreeForm BuildFromSvgTextPathData(IManager manager, SvgTextData data)
        {
            PathSegmentCollections segments = CreateSegments(manager, data.TextPath);

            if (segments == null)
            {
                return null;
            }

            SvgTextPath textPath = data.TextPath;
            double angle = textPath.Angle;
            // Angles within 0.001 of zero count as no rotation.
            bool hasRotate = !Utils.IsEqual(angle, 0, 0.001);

            // 座標、回転角設定
            segments.TransformBy(
                Matrix.Translate(
                    textPath.X,
                    textPath.Y));
            // The translation is applied first and the text's own matrix second; this order sets
            // where the matrix acts on the outline.
            segments.TransformBy(textPath.Matrix);


            // The outline is turned back by −angle around its bounds centre here. Rotate(angle) on
            // the finished form applies the angle again as an object rotation.
            if (hasRotate)
            {
                DoublePoint basePoint = segments.GetBounds().CenterPoint;

                // 回転
                segments.Rotate(-angle, basePoint);
            }

            // Wraps the transformed outline with the text's stroke and fill, so it can go through
            // the same FreeForm builder as path data.
            SvgPathData pathData = new SvgPathData(segments, data.StrokeThickness, data.StrokeColor, data.FillColor, false, "", "", LineProperty.CutDrawType.Cut, false, null, true);

            // The form is built from the upright outline before any text state is attached.
            IFreeForm freeForm = SvgPathDataListToFreeForm(manager, pathData);

            // テキストの状態設定
            TextPath path = textPath.Clone(freeForm);
            // The stored text is trimmed of leading and trailing whitespace, and the clone is
            // bound to the new form.
            path.Text = textPath.Text.Trim();
            freeForm.TextPath = path;
            freeForm.SetStrokeThickness(data.StrokeThickness, Unit.sc);
            freeForm.Visible = data.Visible;

            if (hasRotate)
            {
                freeForm.Rotate(angle);
            }

            return freeForm;
        }

        /// <summary>
        /// Shared last step for path and text data: a plain FreeForm with messages on, fill, stroke
        /// and a thickness in sc units. Line type and visibility are left to the callers.
        /// </summary>
        private static IFreeForm SvgPathDataListToFreeForm(IManager manager, SvgPathData data)
        {
            IFreeForm freeForm;

            // フリーフォームの初期処理
            freeForm = FreeFormBuilder.Create(manager, true, data.Segments);
            freeForm.FillColor = data.FillColor;
            freeForm.StrokeColor = data.StrokeColor;
            freeForm.SetStrokeThickness(data.StrokeThickness, Unit.sc);

            return freeForm;
        }

        /// <summary>
        /// 引数で指定された<paramref name="figures"/>に構成されるフリーフォームを、<see cref="FreeForm"/>のインスタンスとして生成します。
        /// </summary>
        public static IFreeForm Create(IManager manager, bool needMessage, PathSegmentCollections figures)
        {
            return new FreeForm(manager, needMessage, figures);
        }

        /// <summary>
        /// 引数で指定されたBase64形式の<paramref name="base64Image"/>に構成されるフリーフォームを、<see cref="FreeForm"/>のインスタンスとして生成します。
        /// </summary>
        public static IFreeForm Create(IManager manager, bool needMessage, string base64Image)
        {
            return new FreeForm(manager, needMessage, base64Image);
        }

        /// <summary>
        /// 引数で指定された<paramref name="figures"/>に構成されるフリーフォームを、<see cref="RhinestoneFreeForm"/>のインスタンスとして生成します。
        /// </summary>
        public static IFreeForm Create(IManager manager, bool needMessage, PathSegmentCollections figures, int stoneSize)
        {
            return new RhinestoneFreeForm(manager, needMessage, figures, stoneSize);
        }

        /// <summary>
        /// フリーフォームのpixel単位を96dpi換算単位へ調整します。
        /// </summary>
        public static void FreeFormPixelTo96DPISC(IFreeForm freeForm)
        {
            // One pixel at 96 dpi, expressed in sc units, is the factor applied to both position
            // and size.
            ScaleFreeForm(freeForm, PixelToSC(1, 96));
        }

        /// <summary>
        /// Scales about the origin. Example: bounds (10,20,30,40) with scale 2 move to (20,40) and
        /// stretch to 60×80. The move comes first so the top-left-anchored stretch keeps the new
        /// corner.
        /// </summary>
        internal static void ScaleFreeForm(IFreeForm freeForm, double scale)
        {
            var rect = freeForm.ObjFrame.Bounds;
            var x = rect.X * scale;
            var y = rect.Y * scale;
            var width = rect.Width * scale;
            var height = rect.Height * scale;
            freeForm.Move(x, y, Unit.sc);
            freeForm.StretchBySize(width, height, PointPosition.TopLeft, Unit.sc);
        }
    }
}
