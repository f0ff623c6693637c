/*
 * Describes the shape catalogue as three levels: categories hold subcategories, and subcategories
 * hold draggable shape entries. Each category reports whether it is available by reading
 * activation flags from CanvasAccessUtil. Each shape entry can produce SVG markup, either built
 * from its inline path data or loaded from a content file.
 */
using RenveLor.Core.Services;
using RenveLor.Resources;
using RenveLor.Resources.Controls;
using System;
using System.Collections.Generic;

namespace RenveLor.Core.DisplayObjects
{
    public class ObjectCategory : MvvmCross.Core.ViewModels.MvxNotifyPropertyChanged
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public MajorShapeTypes Type { get; set; }
        public List<ObjectSubCategory> SubCategories { get; set; }
        public string Icon { get; set; }
        public bool IsItemEnabled { get; set; }

        /// <summary>
        /// Shape, Border and Logo are always available. Every other listed type reads its own
        /// activation flag, and any type not listed here is reported as unavailable. The value is
        /// computed on each read and raises no change notification.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                switch (this.Type)
                {
                    case MajorShapeTypes.Shape:
                        return true;
                    case MajorShapeTypes.Border:
                        return true;
                    case MajorShapeTypes.Logo:
                        return true;
                    case MajorShapeTypes.Rhinestone:
                        return Utils.CanvasAccessUtil.ActivatedRhinestone;
                    case MajorShapeTypes.Stamp:
                        return Utils.CanvasAccessUtil.ActivatedStamp;
                    case MajorShapeTypes.LineEmbossing:
                        return Utils.CanvasAccessUtil.ActivatedLineEmbossing;
                    case MajorShapeTypes.RegionEmbossing:
                        return Utils.CanvasAccessUtil.ActivatedRegionEmbossing;
                    case MajorShapeTypes.Foiling:
                        return Utils.CanvasAccessUtil.ActivatedFoiling;
                    case MajorShapeTypes.RollFeeder:
                        return Utils.CanvasAccessUtil.ActivatedRollFeeder;
                    case MajorShapeTypes.Perforating:
                        return Utils.CanvasAccessUtil.ActivatedPerforating;
                    case MajorShapeTypes.VinylBlade:
                        return Utils.CanvasAccessUtil.ActivatedVinylBlade;
                    default:
                        return false;
                }
            }
        }
    }

    public class ObjectSubCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<ObjectData> ObjectDatas { get; set; }
    }

    public class ObjectData : DraggableImageTextDisplayObject
    {
        private const int DefaultStrokeWidth = 1;
        public int Id { get; set; }
        public string Name { get; set; }
        public string Fill { get; set; }
        public string Stroke { get; set; }
        public double StrokeWidth { get; set; }
        public string StrokeLineJoin { get; set; }
        public string Data { get; set; }
        public string SvgData { get; set; }
        public string SvgFileName { get; set; }
        public int ThumbnailWidth { get; set; }
        public int ThumbnailHeight { get; set; }
        public string ThumbnailData { get; set; }
        public string ThumbnailFilePath { get; set; }
        public int ObjectCategoryId { get; set; }

        /// <summary>
        /// Without an SVG file name, the markup is built from Data using the shared default fill
        /// and line colours and a stroke width of 1, so the Fill, Stroke and StrokeWidth properties
        /// are not used here. With a file name, the lower-cased type name selects the content
        /// folder, for example MajorShapeTypes.Border becomes "border".
        /// </summary>
        public string CreateSVGTag(MajorShapeTypes type)
        {
            if (string.IsNullOrEmpty(this.SvgFileName))
            {
                return string.Format("<svg><path d=\"{0}\" fill=\"{1}\" stroke=\"{2}\" stroke-width=\"{3}\" /></svg>", this.Data, Colors.DefaultShapeFillColor, Colors.DefaultShapeLineColor, DefaultStrokeWidth);
            }

            return ContentsLoader.GetContentSvgData(type.ToString().ToLower(), this.SvgFileName);
        }
    }
}
