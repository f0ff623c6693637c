/*
 * Cuts a set of free forms to a rectangle and places the results on a new tiling layer. CutRect
 * copies forms that lie wholly inside the rectangle and subtracts a large frame with a rectangular
 * hole from forms crossing its edge. It drops forms outside the rectangle and records failed
 * subtractions. The constructor adds the pieces to the canvas, and can offset them and group them
 * with a surrounding rectangle. Dispose removes the tiling layer again if it is still selected.
 */
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using System.Collections.Generic;
using System;
using System.Linq;
namespace ScanCanvas.Tiling
{
    public class TilingCreator : IDisposable
    {
        private IManager Manager;
        private List<IFreeForm> Source;
        public TilingCreator(IManager manager, List<IFreeForm> source, Rect rect, double? weedingSpacing)
        {
            Manager = manager;
            Source = source;
            var result = CutRect(rect);

            // The new layer is selected before the pieces are added, and the first layer is
            // hidden.
            var layer = Manager.LayerManager.Create(TilingLayerName);
            Manager.LayerManager.Selected = layer;
            Manager.LayerManager.Layers[0].Visible = false;

            // Errors are stored before the early return, so callers still see them when no piece
            // survives.
            Errors = result.Errors;
            ErrorFreeForms = result.ErrorFreeForms;
            if (!result.Target.Any()) return;
            Manager.SCObjectImpl.AddFreeFormToCanvasWorkArea(result.Target.ToArray(), null, false);
            if (weedingSpacing != null)
            {
                // Each piece moves by s on both axes, and the frame is their joined bounds grown
                // by s; the frame is grouped with the pieces as an asset. The Aggregate without a
                // seed relies on the earlier check that Target is not empty.
                double s = weedingSpacing.Value;
                foreach (IFreeForm f in result.Target)
                {
                    f.MoveBy(s, s, UnitConverter.Unit.sc);
                }
                var r = result.Target.Select(f => f.Figure.Figures.Bounds).Aggregate(Structures.Rect.Union).Inflate(s);
                var ff = new FreeFormBuilder(FigureType.path, "").AddStart(r.TopLeft).AddRectangle(r.BottomRight).Build(manager, true);
                manager.SCObjectImpl.AddFreeFormToCanvasWorkArea(new IFreeForm[] { ff }, null, false);
                manager.GroupImpl.FastGrouping("", true, result.Target.Union(new[] { ff }).ToList<IScanCanvasObject>(), global::ScanCanvas.Group.GroupType.Asset);
                manager.SelectionImpl.ClearSelection();
            }
            foreach (var obj in Manager.GetAllObjectsOnLayer<IFreeForm>())
            {
                obj.UpdateFigurePoint();
            }
        }

        private TilingResult CutRect(Rect rect)
        {
            // The rectangle is wound counterclockwise inside a clockwise frame 200,000,000 wide.
            // The opposite windings make rect a hole, so subtracting this form from another keeps
            // only the part inside rect.
            var rectTile = global::ScanCanvas.Figure.FreeFormBuilder.Create(Manager, false,
                new PathSegmentCollections(new[] { PathSegmentCollection.FromRect(rect, clockwise: false),
                                           PathSegmentCollection.FromRect(rectMax, clockwise: true) }));
            try
            {
                var target = new List<IFreeForm>();
                var errorTarget = new List<IFreeForm>();
                // This is a sorted set, so a repeated error is kept once and errors come out in
                // order.
                var errors = new SortedSet<FreeFormCombinerError>();
                foreach(var org in Source)
                {
                    var fs = org.Figure.ActualFigures;
                    var r = fs.Bounds;
                    if (r.IntersectsWith(rect, 0))
                    {
                        // Forms entirely inside the rectangle are copied with their line and
                        // cut-draw settings, and forms that do not meet rect are skipped.
                        if (rect.Contains(r, 0))
                        {
                            var n = global::ScanCanvas.Figure.FreeFormBuilder.Create(Manager, true, fs);
                            n.LineProp.Line = org.LineProp.Line;
                            n.LineProp.CutDraw = org.LineProp.CutDraw;
                            target.Add(n);
                        }
                        else
                        {
                            var result = FreeFormCombiner.Subtract(Manager, new[] { org, rectTile });
                            if (!result.Success)
                            {
                                errors.Add(result.Error);
                                errorTarget.Add(org);
                            }
                            else
                            {
                                foreach(var f in result.Target)
                                {
                                    f.SetStrokeThickness(35);
                                }
                                target.AddRange(result.Target);
                            }
                        }
                    }
                }
                return new TilingResult(target, errorTarget, errors.ToList());
            }
            finally
            {
                // The temporary frame is removed even when a subtraction throws.
                rectTile.Remove();
            }
        }

        public List<FreeFormCombinerError> Errors { get; private set; }
        public List<IFreeForm> ErrorFreeForms { get; private set; }

        public void Dispose()
        {
            // Acts only while the tiling layer is still the selected one.
            if (Manager.LayerManager.Selected.Name == TilingLayerName)
            {
                Manager.LayerManager.Remove(Manager.LayerManager.Selected);
                Manager.LayerManager.Selected.Visible = true;
            }
        }
        private const int max = 100000000;
        /// <summary>
        /// Spans -100,000,000 to 100,000,000 on both axes.
        /// </summary>
        private static readonly Rect rectMax = new Rect(-max, -max, max * 2, max * 2);
        
        private const string TilingLayerName = "_Tiling_";
    }

    public class TilingResult
    {
        public bool Success { get; }
        public List<FreeFormCombinerError> Errors { get; }
        public List<IFreeForm> ErrorFreeForms { get; }
        public IEnumerable<IFreeForm> Target { get; }

        public TilingResult(IEnumerable<IFreeForm> target, List<IFreeForm> errorForms, List<FreeFormCombinerError> errors)
        {
            // Success is true only when no subtraction failed.
            Success = errors.Count == 0;
            Target = target;
            Errors = errors;
            ErrorFreeForms = errorForms;
        }
    }
}
