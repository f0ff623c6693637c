/*
 * Converts a rhinestone path segment between three forms: the Fcmxcore XML section (ToXml and
 * FromXml), the FCM save section (ToFcm) and a loaded FcmPathSection (FromFcm). The instance keeps
 * the base outline list, a stone size and a list of stone points. Which of these carry real data
 * depends on where the instance came from: FromXml fills the outlines, and FromFcm fills the
 * points.
 */
using ProtoBuf;
using RhineStoneSegmentSection = Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.RhineStoneSegmentSection;
using ScanCanvas.Fcm;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Fcmx {
	public class FcmxRhinestoneSegmentSection : FcmxLineSegmentSection {
		public int StoneSize { get; }
		public List<DoublePoint> PointList { get; }

		public FcmxRhinestoneSegmentSection(FcmxOutlineList outlineList, int stoneSize, List<DoublePoint> pointList) : base(outlineList) {
			this.StoneSize = stoneSize;
			this.PointList = pointList;
		}

		/// <summary>
		/// Writes only the outline geometry and the stone size. Stone positions are not part of the
		/// XML section.
		/// </summary>
		public static Fcmxcore.RhinestoneSegmentSection ToXml(FcmxOutlineList outlineList, int stoneSize) {
			var section = new Fcmxcore.RhinestoneSegmentSection {
				StoneSize = stoneSize,
				Closed = outlineList.Closed,
				StartPointCoordinatesX = outlineList.Start.X,
				StartPointCoordinatesY = outlineList.Start.Y,
			};
			section.Outlines.AddRange(outlineList.List.Select(outline => FcmxOutline.ToXml(outline.SegmentList)));
			return section;
		}

		/// <summary>
		/// The radius comes from the stone size through the RhinestoneManager singleton. Each point
		/// is converted to integer file units with FcmxUtil.ToInt.
		/// </summary>
		public override IExtensible ToFcm() {
			var section = new RhineStoneSegmentSection();
			section.Radius = (uint)RhinestoneManager.Instance.GetRhinestoneRadius(this.StoneSize);
			foreach (var pod in this.PointList) {
				var point = new RhineStoneSegmentSection.Point {
					X = FcmxUtil.ToInt(pod.X),
					Y = FcmxUtil.ToInt(pod.Y)
				};
				section.Points.Add(point);
			}
			return section;
		}

		/// <summary>
		/// Outlines are chained so that each one starts at the previous outline's End, beginning at
		/// the stored start coordinates. A null outline is skipped and does not move the chain
		/// point. PointList ends up holding only the start point.
		/// </summary>
		public static FcmxRhinestoneSegmentSection FromXml(Fcmxcore.RhinestoneSegmentSection rhinestoneSegment, bool closed) {
			DoublePoint pt = new DoublePoint(rhinestoneSegment.StartPointCoordinatesX, rhinestoneSegment.StartPointCoordinatesY);
			DoublePoint start = pt;
			List<FcmxOutline> outlines = new List<FcmxOutline>();
			foreach (var outline in rhinestoneSegment.Outlines) {
				var fcmxOutline = FcmxOutline.FromXml(outline, pt);
				if (fcmxOutline != null) {
					outlines.Add(fcmxOutline);
					pt = fcmxOutline.End;
				}
			}
			int stoneSize = rhinestoneSegment.StoneSize;
			return new FcmxRhinestoneSegmentSection(new FcmxOutlineList(outlines, start, closed), stoneSize, new List<DoublePoint>() { start });
		}

		/// <summary>
		/// Returns null when the path has no rhinestone section. The result has an empty outline
		/// list with a default start, is closed when OpenOrClosePath is false, and gets its points
		/// from the section mapped through the affine transform.
		/// </summary>
		public static FcmxRhinestoneSegmentSection FromFcm(FcmPathSection path, AffineTransform affineTransform) {
			if (path.RhinestoneSegmentSection != null) {
				int stoneSize = RhinestoneManager.Instance.GetStoneSizeByRadius(path.RhinestoneSegmentSection.StoneSize);
				return new FcmxRhinestoneSegmentSection(new FcmxOutlineList(new List<FcmxOutline>(), default(DoublePoint), !path.PathHeader.OpenOrClosePath),
					stoneSize,
					path.RhinestoneSegmentSection.PointList.Select(affineTransform.Convert).ToList());
			}
			return null;
		}
	}
}
