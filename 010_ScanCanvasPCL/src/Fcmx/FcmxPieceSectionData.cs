/*
 * Prepares free forms for Fcm export. GetFreeFormList collects a layer's exportable free forms
 * through FcmxAssetParser and reports its skip counters. GetFormForFCM then processes each free
 * form from a flattened object: it drops tiny paths, moves the object so it is centred near the
 * origin, splits dashed outlines into separate solid pieces, and packs the result into
 * FcmxPieceSectionData for FcmxPieceSection.ToFcm. GetFreeFormList overwrites its ref counters,
 * while GetFormForFCM adds to removePathCount and totalNumberOfAllPieces, so the caller has to
 * start those at a known value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using Color = ScanCanvas.Misc.Color;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace ScanCanvas.Fcmx
{
    /// <summary>
    /// Pairs one path section with its paint-the-face flag. T is FcmxPathSection on export and
    /// FcmxOriginalPathSection when FromFcm imports.
    /// </summary>
    public class FcmxPathAndDraw<T>
    {
        public T FcmxPathSection { get; private set; }
        public bool PaintTheFaceWhenDrawing { get; private set; }
        public FcmxPathAndDraw(T fcmxPathSection, bool paintTheFaceWhenDrawing)
        {
            FcmxPathSection = fcmxPathSection;
            PaintTheFaceWhenDrawing = paintTheFaceWhenDrawing;
        }
    }

    /// <summary>
    /// Width and Height are the rounded size of the flattened form after it has been moved, and
    /// CenterX and CenterY hold the offset returned by MoveToOrigin.
    /// </summary>
    [System.Runtime.InteropServices.Guid("FCF7C5D5-56AE-487E-8BDE-1C847061C11E")]
    public class FcmxPieceSectionData
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float CenterX { get; private set; }
        public float CenterY { get; private set; }
        public bool IsRollFeeder { get; private set; }
        /// <summary>
        /// Holds one entry per output path, in figure order; consecutive grouped stones of the same
        /// size share a single entry.
        /// </summary>
        public List<FcmxPathAndDraw<FcmxPathSection>> PathSection { get; private set; }

        // ____________________________________________________________________ //

        public FcmxPieceSectionData(int width, int height, float centerX, float centerY, bool isRollFeeder, List<FcmxPathAndDraw<FcmxPathSection>> pathSection)
        {
            Width = width;
            Height = height;
            CenterX = centerX;
            CenterY = centerY;
            IsRollFeeder = isRollFeeder;
            PathSection = pathSection;
        }

        // ____________________________________________________________________ //

        public static List<IFreeForm> GetFreeFormList(IManager manager, ILayer layer, ref int invisibleCount, ref int lockedCount, ref int imageCount, ref int outOfAreaCount, ref int overlapMarkCount)
        {
            FcmxAssetParser fcmxAssetParser = new FcmxAssetParser(manager);
            fcmxAssetParser.ParseAssetGroup(layer);
            List<IFreeForm> ret = fcmxAssetParser.FreeFormList;
            // These counters are replaced with the parser's values, not added to.
            invisibleCount = fcmxAssetParser.InvisibleCount;
            lockedCount = fcmxAssetParser.LockedCount;
            imageCount = fcmxAssetParser.ImageCount;
            outOfAreaCount = fcmxAssetParser.OutOfAreaCount;
            overlapMarkCount = fcmxAssetParser.OverlapMarkCount;
            // The parsed list goes through MargeTopRhinestoneFreeForm before it is returned.
            return RhinestoneManager.MargeTopRhinestoneFreeForm(ret, manager);

        }

        // ____________________________________________________________________ //
        
        public static List<FcmxPieceSectionData> GetFormForFCM(List<IFreeForm> freeFormList, CanvasMatType canvasMatType, ref int  removePathCount ,ref int  totalNumberOfAllPieces)
        {
            List<FcmxPieceSectionData> fcmxPieceSectionDataList = new List<FcmxPieceSectionData>();
            foreach (IFreeForm freeForm in freeFormList) {
				// Works on the object returned by GetFlattenWithCanvasDirection, which is removed
				// with FastRemove at the end of the iteration. The source's line type is copied
				// onto it because the dash handling below reads it.
				BaseFreeForm flattenedBaseFreeForm = ((BaseFreeForm)freeForm).GetFlattenWithCanvasDirection();
				flattenedBaseFreeForm.LineProp.Line = freeForm.LineProp.Line;
				// 極小パスの削除
				removePathCount += RemoveSmallSegment(flattenedBaseFreeForm.Figure.Figures.Figures);
				// A form whose paths were all removed produces no data and is not counted as a
				// piece.
				if (flattenedBaseFreeForm.Figure.Figures.Figures.Count == 0) {
					continue;
				}
				totalNumberOfAllPieces++;
                // ピース情報 (幅,高さ,Spi中心)
                DoublePoint center = MoveToOrigin(flattenedBaseFreeForm);
                // 点線を細線化
                if (flattenedBaseFreeForm.LineProp.Line != LineProperty.LineType.Line) {
					// When the whole form uses a dash type, every figure is cut up with that
					// type's pattern and the form becomes solid.
					flattenedBaseFreeForm.Figure.Figures.Assign(ConvertDashLineAll(flattenedBaseFreeForm.Figure.Figures, flattenedBaseFreeForm.LineProp.Line));
					flattenedBaseFreeForm.LineProp.Line = LineProperty.LineType.Line;
				} else if (flattenedBaseFreeForm.Figure.Figures.Figures.Any(figure => IsDashedLine(figure))) {
					// Otherwise, only figures that carry their own dash type are cut, and solid or
					// plain figures are kept as they are.
					flattenedBaseFreeForm.Figure.Figures.Assign(ConvertDashLine(flattenedBaseFreeForm.Figure.Figures.Figures));
					flattenedBaseFreeForm.LineProp.Line = LineProperty.LineType.Line;
				}

				bool isRollFeeder = false;
				// Only the two roll-feeder mat types set the flag, which ToFcm passes on to the
				// piece header.
				if (canvasMatType == CanvasMatType.RollFeederP || canvasMatType == CanvasMatType.RollFeederL) {
					isRollFeeder = true;
				}
				// PathSection
				List<FcmxPathAndDraw<FcmxPathSection>> fcmxPathSection = CreatePathSection(flattenedBaseFreeForm.Figure.Figures.Figures, flattenedBaseFreeForm.LineProp.CutDraw, flattenedBaseFreeForm.FillColor);
				// Size is rounded through FcmxUtil.ToInt, and the centre is narrowed to float.
				fcmxPieceSectionDataList.Add(new FcmxPieceSectionData(FcmxUtil.ToInt(flattenedBaseFreeForm.Width), FcmxUtil.ToInt(flattenedBaseFreeForm.Height), (float)center.X, (float)center.Y, isRollFeeder, fcmxPathSection));
				// 使い捨てフリーフォーム
				flattenedBaseFreeForm.FastRemove();
			}
			return fcmxPieceSectionDataList;
		}
		/// <summary>
		/// Removes every figure whose bounds are under 50 in both width and height, and returns the
		/// number removed; for example, 30x40 is removed while 30x60 is kept. A pierce Fcm
		/// collection is always kept, whatever its size.
		/// </summary>
		private static int RemoveSmallSegment(List<PathSegmentCollection> figures) {
			return figures.RemoveAll(f => {
				if ((f is FcmPathSegmentCollection) && (f as FcmPathSegmentCollection).IsPierce) {
				return false;
				}
				var bounds = f.GetBounds();
				if (bounds.Width < 50 && bounds.Height < 50) {
					return true;
				}
				return false;
			});
		}
		// 原点移動
		// BaseFreeForm.MoveBy( ) では移動先 Bounds の小数部が切り捨てられてしまうため計算して求める。
		// ガイドやイメージは被カットで出力されないからこのメソッドの中では無視する。
		private static DoublePoint MoveToOrigin(BaseFreeForm flattenForm)
		{
			// The value returned is the bounds centre plus ToInt(xBase) - xBase, where xBase is
			// minus half the width. For example, a width of 4.8 gives an xBase of -2.4, and if
			// ToInt yields -2 the x offset is 0.4. The form is moved by minus this value.
			Rect bounds = flattenForm.ObjFrame.Bounds;
			DoublePoint moveToCenter = bounds.CenterPoint;                                              // MoveBy( ) で Bounds の小数端数は 0 にならないので原点にはなってないが、それを利用して原点化する際に使用する。
			double xBasePoint = bounds.TopLeft.X - bounds.CenterPoint.X;
			double yBasePoint = bounds.TopLeft.Y - bounds.CenterPoint.Y;
			double x = FcmxUtil.ToInt(xBasePoint) - xBasePoint;
			double y = FcmxUtil.ToInt(yBasePoint) - yBasePoint;
			moveToCenter.AddXY(x, y);
			flattenForm.MoveBy((-moveToCenter.X), (-moveToCenter.Y), Unit.sc);
			return moveToCenter;
		}
		/// <summary>
		/// True only for Fcm collections whose own line type is not solid; any other collection
		/// counts as solid.
		/// </summary>
		private static bool IsDashedLine(PathSegmentCollection segments)
        {
            FcmPathSegmentCollection collection = segments as FcmPathSegmentCollection;
            if (collection == null) {
                return false;
            }
            return (collection.Line != LineProperty.LineType.Line);
        }
        private static List<PathSegmentCollection> ConvertDashLineAll(PathSegmentCollections figures, LineProperty.LineType lineTYpe)
        {
            // 点線は 2 点補完して、直線にする (FCC はサーバーで細線化された点線と認識するため)
            double[] dashedLineLength = LineProperty.DashedLineLength(lineTYpe);
            // The first two millimetre lengths for the type are converted to sc and form the dash
            // pattern. Each resulting dash comes back as a separate figure.
            DashPattern dashPattern = new DashPattern(new double[] { UnitConverter.MMToSC(dashedLineLength[0]), UnitConverter.MMToSC(dashedLineLength[1]) });
            PathSegmentCollections divided = FcmxDashedLineMaker.DividePathByDashPattern(dashPattern, figures);
            return divided.Figures;
        }
        private static List<PathSegmentCollection> ConvertDashLine(List<PathSegmentCollection> pathSegmens)
        {
            // Solid Fcm collections and non-Fcm figures pass through unchanged. Each dash cut from
            // a dashed collection is wrapped again with that collection's CutDraw, Line and paint
            // flag.
            List<PathSegmentCollection> list = new List<PathSegmentCollection>();
            foreach (PathSegmentCollection segment in pathSegmens) {
                FcmPathSegmentCollection coll = segment as FcmPathSegmentCollection;
                if (coll != null) {
                    if (coll.Line == LineProperty.LineType.Line) {
                        list.Add(coll);
                        continue;
                    }
                    list.AddRange((IEnumerable<PathSegmentCollection>)ConvertDashLineAll(new PathSegmentCollections(new PathSegmentCollection[] { segment }), coll.Line).Select(fig => new FcmPathSegmentCollection(fig, coll.CutDraw, coll.Line, coll.PaintTheFaceWhenDrawing, false, false, 0, false)));
                } else {
                    list.Add(segment);
                }
            }
            return list;
        }
        private static List<FcmxPathAndDraw<FcmxPathSection>> CreatePathSection(List<PathSegmentCollection> figures, LineProperty.CutDrawType cutDraw, long fillColor)
        {
			// Fcm collections use their own cut/draw type and paint flag, while plain figures use
			// the piece's cut/draw type.
			return figures.Aggregate(new List<FcmxPathAndDraw<FcmxPathSection>>(), (result, segment) => {
				if (segment is FcmPathSegmentCollection) {
					FcmPathSegmentCollection fcmSegment = segment as FcmPathSegmentCollection;
					bool paintTheFaceWhenDrawing = fcmSegment.PaintTheFaceWhenDrawing;
					if (fcmSegment.IsRhinestone) {
						// FcmxPathSection を作成
						FcmxRhinestoneSegmentSection pathSectionOfCurrent = result.LastOrDefault()?.FcmxPathSection?.LineSegmentSection as FcmxRhinestoneSegmentSection;
						if (fcmSegment.IsRhinestoneInGroup && pathSectionOfCurrent != null && pathSectionOfCurrent.StoneSize == fcmSegment.StoneSize) {
							pathSectionOfCurrent.PointList.Add(segment.GetBounds().CenterPoint);
						} else {
							result.Add(new FcmxPathAndDraw<FcmxPathSection>(new FcmxPathSection(fcmSegment.CutDraw, new FcmxRhinestoneSegmentSection(new FcmxOutlineList(segment), fcmSegment.StoneSize, new List<DoublePoint> { segment.GetBounds().CenterPoint })), paintTheFaceWhenDrawing));
						}
						return result;
					}

					result.Add(new FcmxPathAndDraw<FcmxPathSection>(new FcmxPathSection(fcmSegment.CutDraw, new FcmxLineSegmentSection(new FcmxOutlineList(segment))), paintTheFaceWhenDrawing));
					return result;
				}
				// A plain figure is painted only when the piece is Draw and its fill colour is not
				// transparent.
				bool isFillColorTransparence = Color.IsTransparence(fillColor);
				bool tempPaintTheFaceWhenDrawing = cutDraw == LineProperty.CutDrawType.Draw && !isFillColorTransparence;
				// FcmxPathSection を作成
				result.Add(new FcmxPathAndDraw<FcmxPathSection>(new FcmxPathSection(cutDraw, new FcmxLineSegmentSection(new FcmxOutlineList(segment))), tempPaintTheFaceWhenDrawing));
				return result;
			}).ToList();
		}
	}
}
