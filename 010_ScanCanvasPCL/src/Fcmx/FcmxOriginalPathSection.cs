/*
 * Carries one path of a piece, namely its cut or draw type and either a line segment section or a
 * rhinestone segment section. It converts that path to and from the fcmx message, and from an FCM
 * path. When writing, the segment's runtime type decides whether the path is rhinestone; when
 * reading, the segment element that is present decides it.
 */
using ScanCanvas.Fcm;
using CutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType;
using XmlCutDrawType = Fcmxcore.PathHeaderSection.CutDrawType;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// .fcmx のパス (ヘッダーと線分またはラインストーン)
	/// </summary>
	public class FcmxOriginalPathSection : FcmxPathSectionBase
	{
		public FcmxOriginalPathSection(CutDrawType? cutDrawType, FcmxLineSegmentSection lineSegmentSection) : base(cutDrawType, lineSegmentSection)
		{
		}

		public Fcmxcore.OriginalPathSection ToXml()
		{
			// Only one of RhinestoneSegment and LineSegment is set, and it matches the rhinestone
			// flag passed to the header.
			var rhinestone = LineSegmentSection as FcmxRhinestoneSegmentSection;
			var path = new Fcmxcore.OriginalPathSection()
			{
				PathHeaderSection = FcmxPathHeaderSection.ToXml(CutDrawType, LineSegmentSection.OutlineList.Closed, rhinestone != null, false)
			};
			if (rhinestone != null)
			{
				path.RhinestoneSegment = FcmxRhinestoneSegmentSection.ToXml(rhinestone.OutlineList, rhinestone.StoneSize);
			}
			else
			{
				path.LineSegment = FcmxLineSegmentSection.ToXml(LineSegmentSection.OutlineList);
			}
			return path;
		}

		public static FcmxOriginalPathSection FromXml(Fcmxcore.OriginalPathSection path)
		{
			var closed = path.PathHeaderSection.Closed;
			FcmxLineSegmentSection segment = path.RhinestoneSegment != null
				? FcmxRhinestoneSegmentSection.FromXml(path.RhinestoneSegment, closed)
				: FcmxLineSegmentSection.FromXml(path.LineSegment, closed);
			return new FcmxOriginalPathSection(ToCutDrawType(path.PathHeaderSection.CutDraw), segment);
		}

		public static FcmxOriginalPathSection FromFcm(FcmPathSection path, AffineTransform affineTransform)
		{
			// The line form is tried first and the rhinestone form only when it returns null; if
			// neither applies, null is returned and the caller gets no path.
			FcmxLineSegmentSection segment = FcmxLineSegmentSection.FromFcm(path, affineTransform)
				?? FcmxRhinestoneSegmentSection.FromFcm(path, affineTransform);
			if (segment == null)
			{
				return null;
			}
			return new FcmxOriginalPathSection(FcmxPathHeaderSection.FromFcm(path.PathHeader).CutDrawType, segment);
		}

		private static CutDrawType? ToCutDrawType(XmlCutDrawType cutDraw)
		{
			// Line maps to Draw and Pofo maps to Perforating; any value not listed yields null.
			switch (cutDraw)
			{
				case XmlCutDrawType.Cut:
					return ScanCanvas.Figure.LineProperty.CutDrawType.Cut;
				case XmlCutDrawType.Line:
					return ScanCanvas.Figure.LineProperty.CutDrawType.Draw;
				case XmlCutDrawType.Emboss:
					return ScanCanvas.Figure.LineProperty.CutDrawType.Emboss;
				case XmlCutDrawType.Foil:
					return ScanCanvas.Figure.LineProperty.CutDrawType.Foil;
				case XmlCutDrawType.Pofo:
					return ScanCanvas.Figure.LineProperty.CutDrawType.Perforating;
				case XmlCutDrawType.Guide:
					return ScanCanvas.Figure.LineProperty.CutDrawType.Guide;
			}
			return null;
		}
	}
}
