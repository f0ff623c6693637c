/*
 * Builds thumbnail images for every shape in the view model and keeps them in static lists that
 * the data sources read by category type. CreateAllShapeList fills two parallel lists: one of
 * category types and one [category][sub-category][item] image table. GetShapes finds a category's
 * index in the first list and returns its slice of the second. Each thumbnail is chosen by the
 * object's category id. It is either a bundled image, or SVG path data that is fitted into the
 * thumbnail size and rendered offscreen by a flipped view into a bitmap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using CoreGraphics;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using Foundation;
using System.Linq;
using ScanCanvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace RenveLor.Mac.DataSource
{
    public class ShapeImageDatas
    {
        /// <summary>
        /// Index i of this table belongs to the type at index i of objectCategoryList, and both are
        /// replaced together on each CreateAllShapeList call.
        /// </summary>
        private static List<List<List<NSImage>>> allShapeList;
        private static List<MajorShapeTypes> objectCategoryList;

        public static void CreateAllShapeList(ObjectViewModel vm)
        {
            allShapeList = new List<List<List<NSImage>>>();
            objectCategoryList = new List<MajorShapeTypes>();
            foreach (var objectCategory in vm.ObjectCategoryCollection)
            {
                objectCategoryList.Add(objectCategory.Type);
                // One list per sub-category and one thumbnail per object, in view-model order, so
                // index paths match.
                var list = objectCategory.SubCategories.Select(sub => sub.ObjectDatas.Select(GetThumbnail).ToList()).ToList();
                allShapeList.Add(list);
            }
        }

        static NSImage GetThumbnail(ObjectData data)
        {
            switch (data.ObjectCategoryId)
            {
                case 1: // Line
                case 2: // Arrow
                case 3: // Layout
                case 10:
                    return
                        CreateSinglePathImage(data);
                case 5: // Picture
                case 11: // handwriting
                    return CreateImageContent(data);
                case 6: // Regular Polygon
                case 7:  // Ellipse
                case 8: // BlockArrow
                    return CreateMultiPathImage(data, false);
                case 9: // createdBySvgImage
                    return CreateMultiPathImage(data, true);
                case 12: //テクスチャ画像
                    if (string.IsNullOrEmpty(data.ThumbnailFilePath))
                    {
                        return CreateMultiPathImage(data, false);
                    }
                    return CreateImageContent(data);
                // Unknown category ids give a null entry, which keeps later items in their
                // positions.
                default:
                    return null;
            }
        }

        static NSImage CreateImageContent(ObjectData data)
        {
            // Looks up a bundled image by the bare file name, so a path ending in star.png is
            // loaded as star.
            return NSImage.ImageNamed(Path.GetFileNameWithoutExtension(data.ThumbnailFilePath));
        }

        static NSImage CreateSinglePathImage(ObjectData objectData)
        {
            var pathData = SvgParser.ParsePathDataDAttr(objectData.Data);
            // The stored width is scaled up four times for the thumbnail, and twice that becomes
            // the margin around the path bounds.
            var strokeWidth = (nfloat)objectData.StrokeWidth * 4;

            var data = new PathData
            {
                Path = new PathGeometry(pathData.Figures).ToNativePathGeometry(FillRule.EvenOdd),
                Fill = objectData.Fill.ConvertNSColorFromString(),
                Stroke = objectData.Stroke.ConvertNSColorFromString()
            };
            data.Path.LineWidth = strokeWidth;

            var imageMargin = strokeWidth * 2;
            var r = Rect.Inflate(pathData.Bounds, imageMargin);
            // This fit factor keeps the aspect ratio. A 40 by 20 inflated rect in a 96 by 96
            // thumbnail gives min(2.4, 4.8) = 2.4, for a 96 by 48 image.
            var scale = (nfloat)System.Math.Min(objectData.ThumbnailWidth / r.Width, objectData.ThumbnailHeight / r.Height);
            var transForm = new Foundation.NSAffineTransform();
            transForm.Scale(scale, scale);
            transForm.Translate(imageMargin, imageMargin);
            data.Path.TransformUsingAffineTransform(transForm);
            // Transforming the path moves only its points, so the line width is set again in
            // thumbnail units, scaled and tripled.
            data.Path.LineWidth = strokeWidth * scale * 3;

            return DrawImage(r.Scale(scale).ToCGRect().Size, new[] { data });
        }

        static NSImage CreateMultiPathImage(ObjectData objectData, bool useSVGProperty)
        {
            var pathDataList = SvgParser.ParseXml(objectData.SvgData).PathDataList.Ungroup();
            // The join style comes from the object's StrokeLineJoin text, with Miter passed as the
            // fallback.
            var lineJoin = objectData.StrokeLineJoin.ToEnum(NSLineJoinStyle.Miter);
            var strokeWidth = (nfloat)UnitConverter.SCToPixel(objectData.StrokeWidth);
            var bounds = new Rect();
            var pathDatas = new List<PathData>();
            foreach (var obj in pathDataList)
            {
                var pathData = (SvgPathData)obj;
                var data = new PathData
                {
                    Path = new PathGeometry(pathData.Segments.Figures).ToNativePathGeometry(FillRule.EvenOdd),
                };
                // SVG-created shapes keep each path's own colours. The others paint every path
                // with the object's single fill and stroke.
                if (useSVGProperty)
                {
                    data.Fill = ColorUtil.ConvertNSColorFromlong(pathData.FillColor);
                    data.Stroke = ColorUtil.ConvertNSColorFromlong(pathData.StrokeColor);
                }
                else
                {
                    data.Fill = objectData.Fill.ConvertNSColorFromString();
                    data.Stroke = objectData.Stroke.ConvertNSColorFromString();
                }
                data.Path.LineWidth = strokeWidth;
                data.Path.MiterLimit = 4;
                data.Path.LineJoinStyle = lineJoin;
                pathDatas.Add(data);
                // The union of all path bounds gives one frame, so every path shares one scale and
                // one offset.
                bounds = Rect.Union(bounds, pathData.Segments.Bounds);
            }

            // Half the stroke lies outside the path outline, so half the width is enough margin
            // here.
            var imageMargin = strokeWidth / 2;
            bounds = Rect.Inflate(bounds, imageMargin);
            var scale = (nfloat)System.Math.Min(objectData.ThumbnailWidth / bounds.Width, objectData.ThumbnailHeight / bounds.Height);
            var transForm = new Foundation.NSAffineTransform();
            transForm.Scale(scale, scale);
            transForm.Translate(imageMargin, imageMargin);
            foreach (var pathData in pathDatas)
            {
                pathData.Path.TransformUsingAffineTransform(transForm);
                pathData.Path.LineWidth = (nfloat)(strokeWidth * scale);
            }
            return DrawImage(bounds.Scale(scale).ToCGRect().Size, pathDatas);
        }

        struct PathData
        {
            internal NSBezierPath Path;
            internal NSColor Stroke;
            internal NSColor Fill;
        }

        private class MultiPathThumbnailView : NSView
        {
            IList<PathData> Items { get; set; }

            public MultiPathThumbnailView(CGSize size, IList<PathData> pathDatas) : base(size.ToCGRect())
            {
                Items = pathDatas;
            }

            /// <summary>
            /// A flipped view puts the origin at the top left, so y grows downward as it does in
            /// SVG path data.
            /// </summary>
            public override bool IsFlipped
            {
                get { return true; }
            }

            public override void DrawRect(CGRect dirtyRect)
            {
                foreach (var data in Items)
                {
                    // Stroking before filling lets the fill cover the inner half of the stroke,
                    // and later paths paint over earlier ones.
                    data.Stroke.SetStroke();
                    data.Path.Stroke();

                    data.Fill.SetFill();
                    data.Path.Fill();
                }
            }

            public NSImage ToNSImage(CGSize size)
            {
                // Renders the view into a bitmap of its own frame, then wraps the bitmap's CGImage
                // at the requested size.
                var bmp = this.BitmapImageRepForCachingDisplayInRect(this.Frame);
                this.CacheDisplay(this.Frame, bmp);
                return new NSImage(bmp.CGImage, size);
            }
        }

        static NSImage DrawImage(CGSize size, IList<PathData> pathDatas)
        {
            var view = new MultiPathThumbnailView(size, pathDatas);
            return view.ToNSImage(size);
        }

        public static List<List<NSImage>> GetShapes(MajorShapeTypes type)
        {
            var id = objectCategoryList.FindIndex(x => x == type);
            // Returns null for a type that was not present when the cache was built.
            return id == -1 ? null : allShapeList[id];
        }
    }
}
