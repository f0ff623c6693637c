/*
 * Lays out a run of glyph outlines, either at a fixed point or along a path. At construction each
 * glyph gets its index and this collection as owner, because its horizontal offset is the sum of
 * earlier advances plus letter spacing. The Figures properties build fresh translated copies on
 * every read. Both layout methods therefore read them once into a local list, transform those
 * copies in place, and merge them into one PathSegmentCollections, optionally through overlap
 * removal.
 */
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Text
{
    public class GlyphCollection
    {
        public double BaseLine { get; }
        public TextPath TextPath { get; }
        public IList<GlyphInfo> Glyphs { get; }
        /// <summary>
        /// Builds new copies on each access. Transforming the returned list leaves the glyphs
        /// untouched, and a second read gives untransformed copies again.
        /// </summary>
        public IList<PathSegmentCollections> Figures
        {
            get
            {
                return Glyphs.Select(g => g.GetFiguresWithSpacing(TextPath.LetterSpacing)).ToList();
            }
        }

        /// <summary>
        /// LetterSpacingが決定される前に使われるプロパティ。
        /// </summary>
        public IList<PathSegmentCollections> FiguresWithoutSpacing
        {
            get
            {
                return Glyphs.Select(g => g.GetFiguresWithSpacing(0)).ToList();
            }
        }
        public GlyphCollection(IEnumerable<GlyphInfo> glyphs, double baseLine, TextPath textPath)
        {
            // Gives each glyph its position and this owner, which GetOffsetX needs to find the
            // earlier glyphs.
            this.Glyphs = glyphs.Zip(EnumExtension.Index(), (g, i) => g.SetOwner(i, this)).ToList();
            this.BaseLine = baseLine;
            this.TextPath = textPath;
        }
        /// <summary>
        /// テキストの位置を調整する。
        /// </summary>
        public PathSegmentCollections AdjustGeometryPosition(double x, double y, bool excludeOverlap = false, GeometryPosition position = GeometryPosition.Top)
        {
            var figures = Figures;
            var bounds = figures.Select(g => g.GetBounds()).Aggregate(Rect.Empty(), Rect.Union);
            // Shifting by -left moves the union's left edge to x, and shifting by -top moves the
            // chosen reference line to y.
            var left = bounds.Left - x;
            double top = bounds.Top - y;
            switch (position)
            {
                // With a bounds top of 10, a height of 40 and y 0, Center gives top 30, so the
                // middle line at 30 lands on 0. Baseline puts the line BaseLine below the bounds
                // top on y.
                case GeometryPosition.Baseline:
                    top += BaseLine;
                    break;
                case GeometryPosition.Bottom:
                    top += bounds.Height;
                    break;
                case GeometryPosition.Center:
                    top += bounds.Height / 2;
                    break;
                case GeometryPosition.Top:
                default:
                    break;
            }
            foreach (var g in figures)
            {
                g.TransformBy(Matrix.Translate(-left, -top));
            }
            if (excludeOverlap)
            {
                return ExcludeGeometry(figures);
            }
            return new PathSegmentCollections(figures.SelectMany(f => f.Figures));
        }
        /// <summary>
        /// パスにフィットさせたテキストが入った PathSegmentCollections
        /// </summary>
        public PathSegmentCollections FitGeometryOnPath(bool excludeOverlap = false)
        {
            // Negates both scales when ScaleY is negative, so ScaleY is non-negative afterwards.
            // The change stays on TextPath.
            if (TextPath.ScaleY < 0)
            {
                TextPath.ScaleX = -TextPath.ScaleX;
                TextPath.ScaleY = -TextPath.ScaleY;
            }
            double position = TextPath.FittingInfo.Origin;
            bool isDistribute = TextPath.FittingInfo.XPosition == AlignPosition.Distribute;
            // Distribute lays the glyphs out without letter spacing and spreads them with the gap
            // from GetSpacingForDistribute instead.
            var figures = isDistribute ? FiguresWithoutSpacing : Figures;
            var bounds = figures.Select(g => g.GetBounds())
                                .Aggregate(Rect.Empty(), Rect.Union);
            foreach (var figure in figures)
            {
                // The union's left edge goes to 0 before scaling. Right and Center then shift by
                // the full or half scaled width, so the text ends or is centred at 0.
                figure.TransformBy(Matrix.Translate(-bounds.Left, 0));
                figure.TransformBy(Matrix.Scale(TextPath.ScaleX, TextPath.ScaleY));
                switch(TextPath.FittingInfo.XPosition)
                {
                    case AlignPosition.Right:
                        figure.TransformBy(Matrix.Translate(-bounds.Width*TextPath.ScaleX, 0));
                        break;
                    case AlignPosition.Center:
                        figure.TransformBy(Matrix.Translate(-bounds.Width*TextPath.ScaleX/2, 0));
                        break;
                    case AlignPosition.Left:
                    case AlignPosition.Distribute:
                    default:
                        break;
                }

                // This is the horizontal centre of the glyph, used as its offset from the origin
                // along the path; Backward negates it.
                var left = figure.GetBounds().BottomCenter.X;
                bool isBackward = TextPath.FittingInfo.Direction == FittingDirection.Backward;
                var pointAndAngle = TextPath.FittingInfo.GetPointAndAngle(position, isBackward ? -left: left);
                if(isDistribute)
                {
                    // The offset is the gap times the glyph index plus the glyph's centre. For a
                    // gap of 20, the third glyph (index 2) with centre 15 gets 55.
                    var off = TextPath.FittingInfo.GetSpacingForDistribute(position,figures.Count, bounds.Width * TextPath.ScaleX) * figures.IndexOf(figure) + left;
                    pointAndAngle = TextPath.FittingInfo.GetPointAndAngle(position, isBackward ? -off : off);
                }
                var y = pointAndAngle.Item1.Y;
                // Top, Center and Bottom move that scaled edge of the union to y 0, while Baseline
                // keeps the glyph coordinates as they are.
                switch(TextPath.FittingInfo.YPosition)
                {
                    case GeometryPosition.Top:
                        figure.TransformBy(Matrix.Translate(0, -(bounds.Top) * TextPath.ScaleY));
                        break;
                    case GeometryPosition.Center:
                        figure.TransformBy(Matrix.Translate(0, -(bounds.CenterY) * TextPath.ScaleY));
                        break;
                    case GeometryPosition.Bottom:
                        figure.TransformBy(Matrix.Translate(0, -(bounds.Bottom) * TextPath.ScaleY));
                        break;
                    case GeometryPosition.Baseline:
                    default:
                        break;
                }
                // Moves the glyph centre onto the path point's x and shifts the glyph by the
                // point's y. The next step rotates it about that point by the path angle, turned
                // 180 degrees for Backward.
                figure.TransformBy(Matrix.Translate(pointAndAngle.Item1.X - left, y));
                figure.TransformBy(Matrix.Rotate(isBackward ? pointAndAngle.Item2 + Angle.FromDegrees(180): pointAndAngle.Item2, pointAndAngle.Item1.X, pointAndAngle.Item1.Y));
            }
            if(excludeOverlap)
            {
                return ExcludeGeometry(figures);
            }
            return new PathSegmentCollections(figures.SelectMany(f=>f.Figures));
        }
        private PathSegmentCollections ExcludeGeometry(IList<PathSegmentCollections> figures)
        {
            return new PathSegmentCollections(OverlapPath.Exclude(figures).SelectMany(f => f.Figures));
        }
    }
}
