/*
 * Converts pieces between the editor's free forms and two stored formats, Fcmxcore XML and Fcm
 * data. ToXml writes one header plus either an image element or one path section per figure.
 * FromXml reverses that into one free form and then applies the saved header properties to it.
 * ToFcm writes a piece header followed by one path header per prepared path. FromFcm expands one
 * Fcm piece into separate free forms, one per stone or one per path, and shifts each by a base
 * point taken from the piece translation. A result carries either FreeForm with its group id or
 * FreeFormList with group 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fcmxcore;
using ScanCanvas.Collections;
using ScanCanvas.Figure;
using ScanCanvas.Fcm;
using ScanCanvas.Geometry;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Figure.UnionDivide;
using CutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// Only one of FreeForm and FreeFormList is set, depending on which constructor built the
	/// instance; the other stays null.
	/// </summary>
	public class FcmxPieceSection
	{
		public IFreeForm FreeForm { get; private set; }
		public List<IFreeForm> FreeFormList { get; private set; }
		/// <summary>
		/// Set to 0 when the free form belongs to no group, and always 0 for a list built by
		/// FromFcm.
		/// </summary>
		public int GroupId { get; private set; }

		// ____________________________________________________________________ //

		public FcmxPieceSection(IFreeForm freeForm)
		{
			this.FreeForm = freeForm;
			this.GroupId = GetGroupId(freeForm);
		}
		private FcmxPieceSection(IFreeForm freeForm, int groupId)
		{
			FreeForm = freeForm;
			GroupId = groupId;
		}
		private FcmxPieceSection(List<IFreeForm> freeFormList)
		{
			FreeFormList = freeFormList;
			GroupId = 0;
		}

		// ____________________________________________________________________ //

		private static int GetGroupId(IFreeForm freeForm)
		{
			IGroup group = freeForm.Manager.GroupManager.FindGroup(freeForm);
			if (group != null) {
				return group.Id;
			}

			return 0;
		}
		// ____________________________________________________________________ //
		// インタフェース値から xml 値に変換 //

		// Converts it from the interface value to xml value
		public static Fcmxcore.PieceSection ToXml(IFreeForm freeForm)
		{
			// The group id is looked up here so that it can be written into the header, and
			// FromXml later reads it back from there.
			int groupId = GetGroupId(freeForm);

			Fcmxcore.PieceSection pieceSection = new Fcmxcore.PieceSection();

			// PieceHeaderSection
			pieceSection.PieceHeader = OriginalPieceHeaderSectionXml(freeForm, groupId);

			// PathSection
			if (freeForm.Figure.IsImage) {
				// ImageElement (PathSection はとらない。)
				pieceSection.Image = ImageElementXml(freeForm);
			} else {
				// OriginalPathSection
				pieceSection.Path = new Fcmxcore.PieceSection.OriginalPathSectionList();
				// Adds one XML path section per figure, in the same order as
				// Figure.Figures.Figures.
				pieceSection.Path.Paths.AddRange(OriginalPathSectionXml(freeForm));
			}

			return pieceSection;
		}

		// ____________________________________________________________________ //
		// xml 値からインタフェース値に変換 //

		public static FcmxPieceSection FromXml(Fcmxcore.PieceSection pieceSection, IManager manager)
		{
			IFreeForm freeForm = null;

			// OriginalPathSection・ImageElement
			CutDrawType? ccd = CutDrawType.Cut;
			// When an image element is present, Path is not read, and ccd keeps its initial value
			// of Cut.
			if (pieceSection.Image != null) {
				freeForm = FcmxImageElement.FromXml(pieceSection.Image, manager);
			} else {
				PathSegmentCollections pathSegmentCollections = new PathSegmentCollections();

				// If even one path carries a rhinestone segment, all paths are combined into a
				// single rhinestone free form.
				if (pieceSection.Path.Paths.Any(originalPathSection => originalPathSection.RhinestoneSegment != null)) {
					// Any() has found at least one path, so the loop runs at least once. The stone
					// size and cut/draw type that reach Build therefore come from the last path;
					// for example, paths of size 3 and then 5 give a size of 5.
					int stoneSize = 10;
					foreach (Fcmxcore.OriginalPathSection originalPathSection in pieceSection.Path.Paths) {
						FcmxOriginalPathSection fcmxOriginalPathSection = FcmxOriginalPathSection.FromXml(originalPathSection);
						pathSegmentCollections.Figures.Add((fcmxOriginalPathSection.LineSegmentSection.OutlineList).ToFigure());
						stoneSize = (fcmxOriginalPathSection.LineSegmentSection as FcmxRhinestoneSegmentSection).StoneSize;
						ccd = fcmxOriginalPathSection.CutDrawType;
					}
					freeForm = FreeFormBuilder.Build(manager, pathSegmentCollections, true, FreeFormType.RhinestoneFreeForm, stoneSize);
				} else {
					foreach (Fcmxcore.OriginalPathSection originalPathSection in pieceSection.Path.Paths) {
						FcmxOriginalPathSection fcmxOriginalPathSection = FcmxOriginalPathSection.FromXml(originalPathSection);
						pathSegmentCollections.Figures.Add((fcmxOriginalPathSection.LineSegmentSection.OutlineList).ToFigure());
						// As in the rhinestone branch, the last path's cut/draw type is the one
						// that is kept.
						ccd = fcmxOriginalPathSection.CutDrawType;
					}
					freeForm = FreeFormBuilder.Build(manager, pathSegmentCollections, true, FreeFormType.FreeForm, 0);
				}
				// Any cut/draw type other than Guide is applied now, and a null type leaves the
				// builder's default in place. Guide is held back until all header properties have
				// been set.
				if (ccd != null && ccd != CutDrawType.Guide) {
					freeForm.LineProp.CutDraw = (CutDrawType)ccd;
				}
			}

			// OriginalPieceHeaderSection
			FcmxOriginalPieceHeaderSection fcmxOriginalPieceHeaderSection = FcmxOriginalPieceHeaderSection.FromXml(pieceSection.PieceHeader);

			// The header properties are applied in the same way whether the free form came from an
			// image or from paths.
			freeForm.Visible = fcmxOriginalPieceHeaderSection.Visible;
			// Restores the saved id. The call at the end of the method then passes this id plus
			// one (for example 41 gives 42) to ForceSetMaxCollectableId.
			freeForm.ForceSetId(fcmxOriginalPieceHeaderSection.FreeFormId);
			freeForm.Name = fcmxOriginalPieceHeaderSection.Name;
			// Stroke thickness and pierce spacing are both interpreted in sc units.
			freeForm.SetStrokeThickness(fcmxOriginalPieceHeaderSection.StrokeThickness, Unit.sc);
			freeForm.StrokeColor = fcmxOriginalPieceHeaderSection.StrokeColor;
			freeForm.FillColor = fcmxOriginalPieceHeaderSection.FillColor;
			freeForm.Angle = fcmxOriginalPieceHeaderSection.RotationAngle;
			freeForm.IsPierce = fcmxOriginalPieceHeaderSection.Pierce;
			freeForm.SetPierceSpacing(fcmxOriginalPieceHeaderSection.PierceSpacing, Unit.sc);
			// A saved line type is ignored for images.
			if (fcmxOriginalPieceHeaderSection.LineType.HasValue && !freeForm.Figure.IsImage) {
				freeForm.SetLineType(fcmxOriginalPieceHeaderSection.LineType.Value);
			}
			// The text path is cloned against the new free form; a null TextPath stays null.
			freeForm.TextPath = fcmxOriginalPieceHeaderSection.TextPath?.Clone(freeForm);
			freeForm.Locked = (fcmxOriginalPieceHeaderSection.Locked);
			if (ccd != null && ccd == CutDrawType.Guide) {
				// 最後にガイドにすることで、レンダリングが遅くならない。
				freeForm.LineProp.CutDraw = CutDrawType.Guide;
			}
			CollectableBase.ForceSetMaxCollectableId(fcmxOriginalPieceHeaderSection.FreeFormId + 1);

			// The group id comes from the saved header, not from the manager.
			return new FcmxPieceSection(freeForm, fcmxOriginalPieceHeaderSection.GroupId);
		}

		public static Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection ToFcm(FcmxPieceSectionData pieceSectionData, bool needAdjustPosition)
		{
			// The header takes the piece size, its centre, the path count and the roll-feeder flag
			// from the prepared data. One path header per entry is then appended, in list order,
			// each with its own paint flag.
			Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection pieceHeader = FcmxPieceHeaderSection.ToFcm(pieceSectionData.Width, pieceSectionData.Height, pieceSectionData.CenterX, pieceSectionData.CenterY, pieceSectionData.PathSection.Count, pieceSectionData.IsRollFeeder);
			foreach (FcmxPathAndDraw<FcmxPathSection> fcmxPathAndDraw in pieceSectionData.PathSection) {
				Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection pathHeader = fcmxPathAndDraw.FcmxPathSection.ToFcm(fcmxPathAndDraw.PaintTheFaceWhenDrawing, needAdjustPosition);
				pieceHeader.PathHeaderSections.Add(pathHeader);
			}
			return pieceHeader;
		}
		public static FcmxPieceSection FromFcm(FcmPieceSection fcmPiece, IManager manager, List<IScanCanvasObject> visibleObjects, bool isRollFeeder)
		{
			// Returns null when there is no piece or no paths, and also when no path converts.
			if (fcmPiece == null || fcmPiece.Paths == null) {
				return null;
			}
			// Each Fcm path is converted using the piece's affine transform and is paired with its
			// own paint-the-face flag.
			List <FcmxPathAndDraw<FcmxOriginalPathSection>> fcmxPathList = fcmPiece.Paths.Select(path => new FcmxPathAndDraw<FcmxOriginalPathSection>(FcmxOriginalPathSection.FromFcm(path, fcmPiece.PieceHeader.AffineTransform), path.PathHeader.PaintTheFaceWhenDrawing)).Where(section => section != null).ToList();
			if (fcmxPathList.Count() == 0) {
				return null;
			}
			List <IFreeForm> freeFormList = new List<IFreeForm>();
			foreach (FcmxPathAndDraw<FcmxOriginalPathSection> fcmxPathAndDraw in fcmxPathList) {
				FcmxRhinestoneSegmentSection rhinestoneSegment = fcmxPathAndDraw.FcmxPathSection.LineSegmentSection as FcmxRhinestoneSegmentSection;
				// A rhinestone segment with stone size 1 is not split into stones. It goes to the
				// else branch and becomes a single pierce free form made of small circles.
				if (rhinestoneSegment != null && rhinestoneSegment.StoneSize != 1) {
					// ラインストーン
					int stoneSize = (rhinestoneSegment as FcmxRhinestoneSegmentSection).StoneSize;
					DoublePoint basePoint = GetPieceBasePoint(isRollFeeder, fcmPiece);
					// Each stone point becomes a separate rhinestone free form at that point plus
					// the piece base point. These forms are neither hidden nor added to
					// visibleObjects.
					foreach (DoublePoint rhinestonePoint in rhinestoneSegment.PointList) {
						DoublePoint pointOnPiece = new DoublePoint(rhinestonePoint.X + basePoint.X, rhinestonePoint.Y + basePoint.Y);
						IFreeForm stone = RhinestoneManager.Instance.CreateRhinestoneFreeForm(manager, pointOnPiece, Unit.sc, stoneSize, null, null);
						freeFormList.Add(stone);
					}
				} else {
					// ラインストーン以外。フリーフォーム。
					IFreeForm freeForm = null;
					if (rhinestoneSegment != null) {
						// Builds one SVG document with a circle of radius 1 at every point, and
						// keeps the first free form parsed from it.
						string circleSvg = string.Format("<svg>{0}</svg>", string.Join("", rhinestoneSegment.PointList.Select(p => new SVGCircleAttr
							{
								cx = p.X,
								cy = p.Y,
								r = 1,
								ss = 1,
							}.ToSVGCircleStringWithDpi96Px())));
						freeForm = FreeFormBuilder.BuildFromSvg(manager, circleSvg, false).FreeForms.FirstOrDefault();
						freeForm.IsPierce = true;
					} else {
						PathSegmentCollections pathSegments = new PathSegmentCollections();
						pathSegments.Figures.Add(fcmxPathAndDraw.FcmxPathSection.LineSegmentSection.OutlineList.ToFigure());
						freeForm = FreeFormBuilder.Build(manager, pathSegments, true, FreeFormType.FreeForm, 0);
					}
					// With a null cut/draw type, the builder's line type and fill are left
					// unchanged.
					if (fcmxPathAndDraw.FcmxPathSection.CutDrawType != null) {
						freeForm.LineProp.CutDraw = (CutDrawType)fcmxPathAndDraw.FcmxPathSection.CutDrawType;
						freeForm.FillColor = GetFillColor((CutDrawType)fcmxPathAndDraw.FcmxPathSection.CutDrawType, fcmxPathAndDraw.PaintTheFaceWhenDrawing);
					}
					// Only forms that are visible straight after building are reported to the
					// caller, and every path-built form is then hidden.
					if (freeForm.Visible) {
						visibleObjects.Add(freeForm);
					}
					freeForm.Visible = false;
					DoublePoint basePoint = GetPieceBasePoint(isRollFeeder, fcmPiece);
					// Moves the form by the base point in sc units, so path coordinates end up
					// relative to the piece translation.
					freeForm.MoveBy(basePoint.X, basePoint.Y, Unit.sc);
					freeFormList.Add(freeForm);
				}
			}
			return new FcmxPieceSection(freeFormList);
		}
		/// <summary>
		/// The base values are negative and are subtracted, so the translation is shifted by a
		/// positive amount. With A13 = 100 and A23 = 50, a non-roll-feeder piece gives (400, 350)
		/// and a roll-feeder piece gives (2600, 1050).
		/// </summary>
		private static DoublePoint GetPieceBasePoint(bool isRollFeeder, FcmPieceSection fcmPiece)
		{
			float basePointX = isRollFeeder ? -2500 : -300;
			float basePointY = isRollFeeder ? -1000 : - 300;
			float x = fcmPiece.PieceHeader.A13 - basePointX;
			float y = fcmPiece.PieceHeader.A23 - basePointY;
			return new DoublePoint(x, y);
		}
		/// <summary>
		/// Returns 0xffffffff only when the type is Draw and the paint flag is true; Cut with the
		/// flag set, for example, gives 0.
		/// </summary>
		private static long GetFillColor(CutDrawType cutDrawType, bool paintTheFaceWhenDrawing)
		{
			if (cutDrawType == CutDrawType.Draw & paintTheFaceWhenDrawing) {
				return 0xffffffffL;
			}
			return 0;
		}

		// ____________________________________________________________________ //
		// 生成 //

		private static FcmxPieceHeaderSection CreateFcmxPieceHeaderSection(double width, double height, float affineTransformationMatrixA13, float affineTransformationMatrixA23)
		{
			// Width and height are converted through FcmxUtil.ToInt, while the translation values
			// are passed on unchanged.
			int widthInt = FcmxUtil.ToInt(width);
			int heightInt = FcmxUtil.ToInt(height);

			FcmxPieceHeaderSection fcmxPieceHeaderSection = new FcmxPieceHeaderSection(widthInt, heightInt, affineTransformationMatrixA13, affineTransformationMatrixA23);

			return fcmxPieceHeaderSection;
		}

		// ____________________________________________________________________ //

		private static Fcmxcore.OriginalPieceHeaderSection OriginalPieceHeaderSectionXml(IFreeForm freeForm, int groupId)
		{
			// The group id is stored in the header so that FromXml can restore it.
			return FcmxOriginalPieceHeaderSection.ToXml(freeForm, groupId);
		}

		// ____________________________________________________________________ //

		private static List<FcmxOriginalPathSection> CreateOriginalPathSection(IFreeForm freeForm)
		{
			// An image produces an empty list.
			if (freeForm.Figure.IsImage == false) {
				// Every section of the piece shares this single cut/draw type, which is null when
				// LineProp is null.
				CutDrawType? cutDraw = freeForm.LineProp?.CutDraw;
				// For a rhinestone free form, each figure becomes a rhinestone section whose point
				// list holds only that figure's bounds centre, along with the free form's stone
				// size. Other free forms get one plain line section per figure.
				if (freeForm is RhinestoneFreeForm) {
					RhinestoneFreeForm rhinestoneFreeForm = freeForm as RhinestoneFreeForm;
					// freeForm から createOriginalPathSection を作成
					List<FcmxOriginalPathSection> pathSectionList = freeForm.Figure.Figures.Figures.Select(segment => new FcmxOriginalPathSection(cutDraw, new FcmxRhinestoneSegmentSection(new FcmxOutlineList(segment), rhinestoneFreeForm.StoneSize, new List<DoublePoint> { segment.GetBounds().CenterPoint }))).ToList();
					return pathSectionList;
				} else {
					// freeForm から createOriginalPathSection を作成
					List<FcmxOriginalPathSection> pathSectionList = freeForm.Figure.Figures.Figures.Select(segment => new FcmxOriginalPathSection(cutDraw, new FcmxLineSegmentSection(new FcmxOutlineList(segment)))).ToList();
					return pathSectionList;
				}
			}

			return new List<FcmxOriginalPathSection>();
		}

		// ____________________________________________________________________ //

		private static List<Fcmxcore.OriginalPathSection> OriginalPathSectionXml(IFreeForm freeForm)
		{
			// Each section is serialized separately, and figure order is kept.
			return CreateOriginalPathSection(freeForm).Select(pathSection => pathSection.ToXml()).ToList();
		}
		private static Fcmxcore.ImageElement ImageElementXml(IFreeForm freeForm)
		{
			return FcmxImageElement.ToXml(freeForm);
		}
	}
}
