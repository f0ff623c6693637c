/*
 * Wraps a path segment collection with the cut, line, rhinestone and pierce attributes an export
 * needs, passing the wrapped collection's items and closed flag to the base. Create applies one
 * attribute set to many collections, and Clone keeps the attributes when copying.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;

namespace ScanCanvas.Fcmx
{
    public class FcmPathSegmentCollection : PathSegmentCollection
	{        
        public LineProperty.CutDrawType CutDraw { get; }

        public LineProperty.LineType Line { get; }

        public int StoneSize { get; }

        public bool IsRhinestone { get; }

        public bool IsPierce { get; }

        public bool PaintTheFaceWhenDrawing { get; }

        /// <summary>
        /// Settable only inside the class so Create can clear it on the first collection of a
        /// pierce group.
        /// </summary>
        public bool IsRhinestoneInGroup { get; private set; }



        public FcmPathSegmentCollection(
            PathSegmentCollection segmentCollection,
            LineProperty.CutDrawType cutDraw,
            LineProperty.LineType line = LineProperty.LineType.Line,
            bool paintTheFaceWhenDrawing = false,
            bool isRhinestone = false,
            bool isPierce = false,
            int stoneSize = 0,
            bool isRhinestoneInGroup = false) :
			base(segmentCollection.Items, segmentCollection.Closed)
		{            
            CutDraw = cutDraw;
            Line = line;
            PaintTheFaceWhenDrawing = paintTheFaceWhenDrawing;
            IsRhinestone = isRhinestone;
            StoneSize = stoneSize;
            IsRhinestoneInGroup = isRhinestoneInGroup;
            IsPierce = isPierce;
        }

        /// <summary>
        /// When isPierce is set, every wrapper is first marked as in a group and then the first is
        /// unmarked, so three segments give false, true, true. With isPierce and no segments,
        /// First() throws InvalidOperationException.
        /// </summary>
        public static List<PathSegmentCollection> Create(IEnumerable<PathSegmentCollection> segments, LineProperty.CutDrawType cutDraw, LineProperty.LineType line, bool paintTheFaceWhenDrawing, bool isRhinestone = false, bool isPierce = false, int stoneSize = 0, bool isRhinestoneInGroup = false)
        {
            var fcmExportPathSegmentCollections = segments.Select(segment => (PathSegmentCollection)new FcmPathSegmentCollection(
                segment,
                cutDraw,
                line,
                paintTheFaceWhenDrawing,
                isRhinestone,
                isPierce,
                stoneSize,
                isRhinestoneInGroup | isPierce)).ToList();

            if (isPierce)
            {
                (fcmExportPathSegmentCollections.First() as FcmPathSegmentCollection).IsRhinestoneInGroup = false;
            }

            return fcmExportPathSegmentCollections;
        }

        /// <summary>
        /// The base clone supplies the segment data, which is wrapped again with the current
        /// attribute values.
        /// </summary>
        public override PathSegmentCollection Clone() =>
			new FcmPathSegmentCollection(base.Clone(), CutDraw, Line, PaintTheFaceWhenDrawing, IsRhinestone, IsPierce, StoneSize, IsRhinestoneInGroup);
	}
}
