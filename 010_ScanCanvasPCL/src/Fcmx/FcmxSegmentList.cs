/*
 * Splits a path's segments into consecutive runs of a single kind, either lines or Béziers, and
 * converts runs to FCM segment records. Coordinates are converted from SC units to millimetres,
 * multiplied by 100 and floored, so they are stored in hundredths of a millimetre. Convert applies
 * an affine transform to every segment and keeps the run type.
 */
using System.Collections.Generic;
using Fcmcore;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// 要素のリスト
	/// </summary>
	public class FcmxSegmentList
	{
		public enum SegmentType
		{
			Line,
			Bezier
		}

		public SegmentType Segment
		{
			get;
		}

		public int NumberOfLines
		{
			get
			{
				// A Bézier writes three points (two controls and an end) where a line writes one.
				// For example, 4 Béziers give 12 and 4 lines give 4.
				return SegmentList.Count * (Segment == SegmentType.Bezier ? 3 : 1);
			}
		}

		public List<IFreeFormSegment> SegmentList { get; } = new List<IFreeFormSegment>();

		/// <summary>
		/// 線要素のリストの生成
		/// </summary>
		public FcmxSegmentList(SegmentType segmentType)
		{
			Segment = segmentType;
		}

		public FcmxSegmentList(IFreeFormSegment segment)
		{
			// Any segment that is not a Line is classed as a Bézier.
			Segment = segment is Line ? SegmentType.Line : SegmentType.Bezier;
		}

		/// <summary>
		/// 線要素のリスト(SegmentLineOrBezier)のリストを返す
		/// </summary>
		public List<SegmentLineOrBezier> ToFcm()
		{
			var list = new List<SegmentLineOrBezier>();
			foreach (IFreeFormSegment seg in SegmentList)
			{
				// lineまたはbezierのどちらかを作成してlistに追加
				if (seg is Line line)
				{
					var child = new SegmentLine()
					{
						EndX = FcmxUtil.ToInt(UnitConverter.SCToMM(line.EndPoint.X) * 100),
						EndY = FcmxUtil.ToInt(UnitConverter.SCToMM(line.EndPoint.Y) * 100)
					};
					var child2 = new SegmentLineOrBezier();
					child2.Line = child;
					list.Add(child2);
				}
				// A segment that is neither a Line nor a Bezier produces no entry.
				if (seg is Bezier bezier)
				{
					var child = new SegmentBezier()
					{
						Control1X = FcmxUtil.ToInt(UnitConverter.SCToMM(bezier.ControlPoint1.X) * 100),
						Control1Y = FcmxUtil.ToInt(UnitConverter.SCToMM(bezier.ControlPoint1.Y) * 100),
						Control2X = FcmxUtil.ToInt(UnitConverter.SCToMM(bezier.ControlPoint2.X) * 100),
						Control2Y = FcmxUtil.ToInt(UnitConverter.SCToMM(bezier.ControlPoint2.Y) * 100),
						EndX = FcmxUtil.ToInt(UnitConverter.SCToMM(bezier.EndPoint.X) * 100),
						EndY = FcmxUtil.ToInt(UnitConverter.SCToMM(bezier.EndPoint.Y) * 100)
					};
					var child2 = new SegmentLineOrBezier();
					child2.Bezier = child;
					list.Add(child2);
				}
			}
			return list;
		}

		/// <summary>
		/// 要素にアフィン変換を施して、新しい要素のリストを作る
		/// </summary>
		internal FcmxSegmentList Convert(AffineTransform affineTransform)
		{
			var list = new FcmxSegmentList(Segment);
			foreach (IFreeFormSegment seg in SegmentList)
			{
				list.Add(seg.Convert(affineTransform));
			}
			return list;
		}

		/// <summary>
		/// リストに要素を追加する
		/// </summary>
		public void Add(IFreeFormSegment segment)
		{
			SegmentList.Add(segment);
		}

		/// <summary>
		/// 自分と同じタイプならtrue
		/// </summary>
		private bool IsSameType(IFreeFormSegment segment)
		{
			switch (Segment)
			{
				case SegmentType.Line:
					return segment is Line;
				case SegmentType.Bezier:
					return segment is Bezier;
			}
			// This is reached only for values outside the two enum members.
			return false;
		}

		private bool IsEmpty()
		{
			return SegmentList.Count == 0;
		}

		/// <summary>
		/// パスから要素のリストのリストを作る
		/// </summary>
		public static List<FcmxSegmentList> Parse(PathSegmentCollection pathSegments)
		{
			// The initial run is an empty Line run. A leading Bézier replaces it without adding
			// it, because empty runs are never stored. For example, L L B L yields [L L], [B],
			// [L].
			var lines = new FcmxSegmentList(SegmentType.Line);
			var list = new List<FcmxSegmentList>();
			foreach (IFreeFormSegment segment in pathSegments.Items)
			{
				if (!lines.IsSameType(segment))
				{
					if (!lines.IsEmpty())
					{
						list.Add(lines);
					}
					lines = new FcmxSegmentList(segment);
				}
				lines.Add(segment);
			}
			if (!lines.IsEmpty())
			{
				list.Add(lines);
			}
			return list;
		}
	}
}
