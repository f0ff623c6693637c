/*
 * Turns a path section into the binary save header. A rhinestone section gets a point-count header
 * and rhinestone segment data, and any other section gets a line header and line segment data. The
 * open flag comes from the outline list, and the face-painting and position-adjust flags come from
 * the caller.
 */
using System.Linq;
using ScanCanvas.Figure;
using CutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType;
using SavePathHeaderSection = Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection;
namespace ScanCanvas.Fcmx
{
	public class FcmxPathSection : FcmxPathSectionBase
	{
		public FcmxPathSection(CutDrawType? cutDrawType, FcmxLineSegmentSection fcmxLineSegmentSection) : base(cutDrawType, fcmxLineSegmentSection)
		{
		}

		public SavePathHeaderSection ToFcm(bool PaintTheFaceWhenDrawing, bool NeedAdjustPosition)
		{
			var path_header = new SavePathHeaderSection();
			var isRhinestone = this.LineSegmentSection is FcmxRhinestoneSegmentSection;
			if (isRhinestone)
			{
				// Rhinestone headers carry only the number of placed points.
				path_header.rhinestone = new SavePathHeaderSection.Rhinestone() { PointCount = (uint)((FcmxRhinestoneSegmentSection)this.LineSegmentSection).PointList.Count };
			}
			else
			{
				// LineCount is the number of outlines, and PointCount is the sum of their
				// NumberOfLines; two outlines with 2 and 3 lines give 2 and 5.
				path_header.line = new SavePathHeaderSection.Line()
				{
					LineCount = (uint)LineSegmentSection.OutlineList.List.Count,
					PointCount = (uint)LineSegmentSection.OutlineList.List.Sum(outline => outline.NumberOfLines)
				};
			}
			path_header.IsOpen = !LineSegmentSection.OutlineList.Closed;
			// Guide and any other unlisted type leave cut_draw_type at its default.
			if (!CutDrawType.HasValue)
			{
				path_header.cut_draw_type = SavePathHeaderSection.CutDrawType.None;
			}
			else if (CutDrawType.Value == ScanCanvas.Figure.LineProperty.CutDrawType.Cut)
			{
				path_header.cut_draw_type = SavePathHeaderSection.CutDrawType.Cut;
			}
			else if (CutDrawType.Value == ScanCanvas.Figure.LineProperty.CutDrawType.Draw)
			{
				path_header.cut_draw_type = SavePathHeaderSection.CutDrawType.Draw;
			}
			else if (CutDrawType.Value == ScanCanvas.Figure.LineProperty.CutDrawType.Emboss)
			{
				path_header.cut_draw_type = SavePathHeaderSection.CutDrawType.Emboss;
			}
			else if (CutDrawType.Value == ScanCanvas.Figure.LineProperty.CutDrawType.Foil)
			{
				path_header.cut_draw_type = SavePathHeaderSection.CutDrawType.Foil;
			}
			else if (CutDrawType.Value == ScanCanvas.Figure.LineProperty.CutDrawType.Perforating)
			{
				path_header.cut_draw_type = SavePathHeaderSection.CutDrawType.Perforating;
			}
			path_header.PaintTheFaceWhenDrawing = PaintTheFaceWhenDrawing;
			path_header.NeedAdjustPosition = NeedAdjustPosition;
			// The cast with as yields null if ToFcm returns a type other than the one this branch
			// expects.
			if (isRhinestone)
			{
				path_header.RhinestoneSegment = this.LineSegmentSection.ToFcm() as SavePathHeaderSection.RhineStoneSegmentSection;
			}
			else
			{
				path_header.LineSegment = this.LineSegmentSection.ToFcm() as SavePathHeaderSection.LineSegmentSection;
			}
			return path_header;
		}
	}
}
