/*
 * Holds a path as a list of FcmxOutline groups, together with its start point and closed flag. It
 * converts the path to and from a PathSegmentCollection, to the save format, and through an affine
 * transform, and each conversion builds new lists instead of modifying this instance.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using Outline = Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection.LineSegmentSection.Outline;

namespace ScanCanvas.Fcmx
{
	public class FcmxOutlineList
	{
		public List<FcmxOutline> List { get; private set; }
		public DoublePoint Start { get; private set; }
		public bool Closed { get; private set; }

		public FcmxOutlineList(List<FcmxOutline> list, DoublePoint start, bool closed)
		{
			this.List = list;
			this.Start = start;
			this.Closed = closed;
		}

		/// <summary>
		/// FcmxSegmentList.Parse splits the segments into groups, each wrapped as one outline;
		/// First() throws on an empty collection, so the path needs at least one segment.
		/// </summary>
		public FcmxOutlineList(PathSegmentCollection pathSegments)
		{
			this.List = FcmxSegmentList.Parse(pathSegments).Select(list => new FcmxOutline(list)).ToList();
			this.Closed = pathSegments.Closed;
			this.Start = pathSegments.Items.First().StartPoint;
		}

		public PathSegmentCollection ToFigure()
		{
			// Flattens every outline's segments back into a single sequence and keeps the closed
			// flag.
			return new PathSegmentCollection(List.SelectMany(lines => lines.SegmentList.SegmentList), Closed);
		}

		internal FcmxOutlineList AffineTransform(AffineTransform affineTransform)
		{
			var start = affineTransform.Convert(Start);
			return new FcmxOutlineList(List.Select(p => p.Convert(affineTransform)).ToList(), start, Closed);
		}


		public List<Outline> ToFcm()
		{
			return List.Select(line => line.ToFcm()).ToList();
		}
	}
}
