/*
 * Builds weed-box outlines around canvas objects: either one rectangle per object or, in recursive
 * mode, one outer box plus cut lines that split the combined area into bands. Build chooses the
 * mode. The per-object path sizes a rectangle from the object's external bounds. The recursive
 * path collects inflated bounds and hands them to partition, which alternates axes and recurses
 * into each band. Every shape is made by createWeedBox or createWeedLine, which build a path
 * figure with the shared manager and then apply the shared param.
 */
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure
{
    public class FreeFormWeedBoxBuilder
    {
        private IManager manager;
        private FreeFormWeedBoxParams param;

        public FreeFormWeedBoxBuilder(IManager manager)
            : this(manager, new FreeFormWeedBoxParams())
        {
        }

        public FreeFormWeedBoxBuilder(IManager manager, FreeFormWeedBoxParams param)
        {
            this.manager = manager;
            this.param = param;
        }

        /// <summary>
        /// Non-recursive settings return one pair per source object; the recursive setting returns
        /// a single pair mapping all sources to the outer box plus every cut line.
        /// </summary>
        public List<KeyValuePair<IScanCanvasObject[], IFreeForm[]>> Build(IList<IScanCanvasObject> source, WeedBoxSetting setting)
        {
            if (setting.Type != WeedBoxType.RECURSIVE)
            {
                // Keys are fresh arrays, so ToDictionary compares them by reference and a repeated
                // object never collides.
                return source.ToDictionary(
                obj => new[] { obj },
                obj => new[] { Build(obj, setting) })
                .ToList();
            }

            // With GroupAsSingleObject each object gives one rectangle; otherwise groups are
            // flattened to every leaf figure's bounds, so cuts may pass between figures of one
            // group.
            var bounds = (setting.GroupAsSingleObject ? source.Select(GetExternalBounds) : source.SelectMany(getFigureBounds))
                .Select(b => b.Inflate(setting.ObjectSpacing)).ToList();
            // Aggregate has no seed, so an empty source throws InvalidOperationException.
            var entireBounds = source.Select(GetExternalBounds).Aggregate(Rect.Union).Inflate(setting.ObjectSpacing);
            var list = partition(bounds.ToList(), entireBounds, true);
            list.Add(createWeedBox(entireBounds));

            return new Dictionary<IScanCanvasObject[], IFreeForm[]>
            {
                { source.ToArray(), list.ToArray() }
            }.ToList();
        }

        private IFreeForm Build(IScanCanvasObject source, WeedBoxSetting setting)
        {
            var bounds = GetExternalBounds(source);
            // FIXED_SIZE centres a HorizontalLength by VerticalLength box on the object; any other
            // non-recursive type grows the bounds by OffsetSpacing on each side.
            var weedBoxBounds = (setting.Type == WeedBoxType.FIXED_SIZE) ? getFixedSizeWeedBoxBounds(bounds, setting.HorizontalLength, setting.VerticalLength) : getOffsetWeedBoxBounds(bounds, setting.OffsetSpacing);
            return createWeedBox(weedBoxBounds);
        }

        private IFreeForm createWeedBox(Rect bounds)
        {
            var weedBox = new FreeFormBuilder(FigureType.path, "")
                .AddStart(bounds.TopLeft)
                .AddRectangle(bounds.BottomRight)
                .Build(manager, true);
            param.Apply(weedBox);
            return weedBox;
        }

        private IFreeForm createWeedLine(DoublePoint start, DoublePoint end)
        {
            var weedBox = new FreeFormBuilder(FigureType.path, "")
                .AddStart(start)
                .AddLine(end)
                .Build(manager, true);
            param.Apply(weedBox);
            return weedBox;
        }

        private IFreeForm createWeedLine(Rect rect, double p, bool isHorizontal)
        {
            if (isHorizontal)
            {
                return createWeedLine(new DoublePoint(rect.Left, p), new DoublePoint(rect.Right, p));
            }
            else
            {
                return createWeedLine(new DoublePoint(p, rect.Top), new DoublePoint(p, rect.Bottom));
            }
        }

        /// <summary>
        /// A free-form gives its path geometry bounds and a group its border rect; anything else
        /// gives a default Rect, and the group check runs last so it wins if both conversions
        /// succeed.
        /// </summary>
        public static Rect GetExternalBounds(IScanCanvasObject obj)
        {
            var ret = new Rect();

            {
                var freeForm = obj.AsFreeForm();
                if (freeForm != null)
                {
                    ret = (freeForm as BaseFreeForm).GetActualPathGeometry().GetBounds();
                }
            }

            {
                var group = obj.AsGroup();
                if (group != null)
                {
                    ret = group.GetBorderRect();
                }
            }

            return ret;
        }

        private static Rect getFixedSizeWeedBoxBounds(Rect targetBounds, double w, double h)
        {
            // For example, bounds centred at (50, 40) with w 20 and h 10 give a box starting at
            // (40, 35) sized 20 by 10.
            double l = targetBounds.CenterPoint.X - w / 2;
            double t = targetBounds.CenterPoint.Y - h / 2;
            return new Rect(l, t, w, h);
        }

        private static Rect getOffsetWeedBoxBounds(Rect targetBounds, double spacing)
        {
            return targetBounds.Inflate(spacing);
        }

        private static IEnumerable<Rect> getFigureBounds(IScanCanvasObject obj)
        {
            if (obj.IsGroup())
            {
                return obj.AsGroup().Items.Items.SelectMany(getFigureBounds);
            }
            else
            {
                return obj.AsFreeForm().Figure.ActualFigures.Figures.Select(fig => fig.Bounds);
            }
        }

        /// <summary>
        /// Returns cut lines only; failed records that the previous call found no gap on the other
        /// axis.
        /// </summary>
        private List<IFreeForm> partition(IList<Rect> bounds, Rect entireBounds, bool isHorizontal, bool failed = false)
        {
            Func<Rect, double> GetUpper = null;
            Func<Rect, double> GetLower = null;
            if (isHorizontal)
            {
                GetLower = r => r.Top;
                GetUpper = r => r.Bottom;
            }
            else
            {
                GetLower = r => r.Left;
                GetUpper = r => r.Right;
            }

            var poses = bounds.SelectMany(b => new[] { GetLower(b), GetUpper(b) })
                .OrderBy(p => p)
                .Distinct()
                .ToList();
            // Midpoints between consecutive distinct edges; one lying inside no rectangle is a
            // clean gap. Example: rects spanning y 0 to 10 and 20 to 30 give edges 0, 10, 20, 30,
            // midpoints 5, 15, 25, and only 15 survives.
            var middlePoses = poses
                .Skip(1)
                .Zip(poses, (a, b) => (a + b) / 2);
            var partPos = middlePoses
                .Where(p => bounds.Any(b => GetLower(b) < p && p < GetUpper(b)) == false)
                .ToList();

            // With no gap on this axis the other axis is tried once; if that also fails the region
            // cannot be split and recursion stops, which is how a single rectangle ends.
            if (partPos.Count == 0)
            {
                if (failed)
                {
                    return new List<IFreeForm>();
                }
                return partition(bounds, entireBounds, !isHorizontal, true);
            }

            // Key is the index of the last cut below a rectangle's lower edge, -1 before the first
            // cut; since no rectangle spans a cut, each band holds fewer rectangles than the
            // input.
            var parts = bounds.OrderBy(GetLower)
                .GroupBy(b => partPos.FindLastIndex(p => p < GetLower(b)));

            // Maps band keys to band limits, using MinValue and MaxValue beyond the outer cuts so
            // partRect clips them to the region.
            Func<int, double> getPos = (i) => (i >= 0) ? ((i < partPos.Count) ? partPos[i] : double.MaxValue) : double.MinValue;

            // Lines span the whole current region, not just the neighbouring rectangles.
            var weedLines = partPos.Select(p => createWeedLine(entireBounds, p, isHorizontal)).ToList();

            // Each band is split further along the other axis inside its own clipped region.
            return parts.SelectMany(part => partition(part.ToList(), partRect(entireBounds, getPos(part.Key), getPos(part.Key + 1), isHorizontal), !isHorizontal, false))
                .Union(weedLines)
                .ToList();
        }

        private Rect partRect(Rect entire, double lower, double upper, bool isHorizontal)
        {
            var roughPartRect = isHorizontal ? new Rect()
            {
                Left = double.MinValue,
                Right = double.MaxValue,
                Top = lower,
                Bottom = upper,
            } : new Rect()
            {
                Left = lower,
                Right = upper,
                Top = double.MinValue,
                Bottom = double.MaxValue,
            };

            return Rect.Intersect(entire, roughPartRect);
        }
    }
}
