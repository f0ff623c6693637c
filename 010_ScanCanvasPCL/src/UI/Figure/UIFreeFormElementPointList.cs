/*
 * A set of point handles that can group their path relations by figure. Because it is a HashSet,
 * adding a handle twice keeps only one copy.
 */
using ScanCanvas.Selection;
using ScanCanvas.Figure;
using System.Collections.Generic;

namespace ScanCanvas.UI.Figure
{
    public class UIFreeFormElementPointList : HashSet<IUIFreeFormElementPoint>
    {
        public HashSet<IUIFreeFormElementPoint> Points { get { return this; } }

        /// <summary>
        /// Keeps one relation per handle and files it under the figure it belongs to, adding it
        /// only if absent. A handle with a single start-point relation keeps that relation.
        /// Otherwise, start points are skipped and the first other relation is kept. For relations
        /// [start of F, line end of F], the line end goes under F. A handle with two start-point
        /// relations and nothing else contributes nothing.
        /// </summary>
        public Dictionary<PathSegmentCollection, FreeFormPointRelationList> ExcludeStartPoint()
        {
            var figures = new Dictionary<PathSegmentCollection, FreeFormPointRelationList>();
            foreach (var uiPoint in this.Points) {
                if (uiPoint.Segments.Points.Count == 1 && uiPoint.Segments.Points[0].IsStartPoint()) {
                    var segment = uiPoint.Segments.Points[0];
                    if (!figures.ContainsKey(segment.Figure)) {
                        figures.Add(segment.Figure, new FreeFormPointRelationList());
                    }
                    figures[segment.Figure].AddIfNotExist(segment);
                    continue;
                }
                foreach (var segment in uiPoint.Segments) {
                    if (!segment.IsStartPoint()) {
                        if (!figures.ContainsKey(segment.Figure)) {
                            figures.Add(segment.Figure, new FreeFormPointRelationList());
                        }
                        figures[segment.Figure].AddIfNotExist(segment);
                        break;
                    }
                }
            }
            return figures;
        }

        /// <summary>
        /// Each point is added through the set, so duplicates are ignored.
        /// </summary>
        public void AddRange(IEnumerable<IUIFreeFormElementPoint> pointCollection)
        {
            foreach (var iPoint in pointCollection) {
                this.Points.Add(iPoint);
            }
        }
    }
}
