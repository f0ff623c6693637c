/*
 * Supplies the content for the object and control panels: which object tool types and control
 * modes to offer, a display object (title, tooltip, icon) for each, and the category tree of
 * ready-made objects. ISupportFunctionService decides at call time whether rhinestone, stamp,
 * emboss, foil, roll feeder, perforating and vinyl blade content is included. The category tree is
 * deserialised from JSON strings supplied by ContentsLoader. Each category then gets its localised
 * name and icon, objects without SVG data get a generated tag, and every object is stamped with
 * its category Id. The public members are virtual, so subclasses can override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Resources;
using Newtonsoft.Json;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.Services
{
    public class ObjectListServiceBase : IObjectListService
    {
        /// <summary>
        /// Keeps every ObjectTypes value except Rhinestone, which is kept only when the support
        /// service reports it as supported. ToList runs the filter immediately, so a later change
        /// in support does not alter a list already returned.
        /// </summary>
        public virtual IEnumerable<ObjectTypes> GetObjectList()
        {
            return EnumExtension.GetValues<ObjectTypes>()
                .Where((type) =>
                {
                    // リラフォン対応
                    if (type == ObjectTypes.Rhinestone)
                    {
                        return CDI.Resolve<ISupportFunctionService>().IsRhinestoneSupported();
                    }
                    return true;
                })
                .ToList();
        }

        /// <summary>
        /// Builds a new display object on every call. Any ObjectTypes value without a case here
        /// returns null, so callers must handle null.
        /// </summary>
        public virtual ObjectModeDisplayObject GetObjectDisplayObject(ObjectTypes objectType)
        {
            // Resolved once per call and shared by all cases, including the null default.
            var srv = CDI.Resolve<IImagePathService>();
            switch (objectType)
            {
                // Shape, Text and FileImport use the plain tooltip form, setting only Title,
                // ToolTip and Icon.
                case ObjectTypes.Shape:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.Shape,
                        Title = Resources.Strings.Resources.TITLE_SHAPE,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_SHAPES,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_Shape)
                    };

                case ObjectTypes.Text:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.Text,
                        Title = Resources.Strings.Resources.TITLE_TEXT,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_TEXT,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_Text)
                    };

                case ObjectTypes.FileImport:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.FileImport,
                        Title = Resources.Strings.Resources.TITLE_IMPORT,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_IMPORT_IMAGE,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_Import)
                    };

                // Image trace is the one entry here with a custom tooltip: a separate tooltip
                // title, a detailed tooltip text, and a badge icon given as a fixed pack URI
                // instead of coming from IImagePathService.
                case ObjectTypes.ImageTrace:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.ImageTrace,
                        Title = Resources.Strings.Resources.TITLE_IMAGE_TRACE,
                        BadgeIcon = "pack://application:,,,/Resources/Image/ImageTrace/tip_imgtrace.xaml",
                        ToolTipTitle = Resources.Strings.Resources.TOOLTIP_IMAGE_TRACE,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_IMAGE_TRACE_DETAIL,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_ImageTrace),
                        IsCustomizeToolTip = true
                    };

                // Path uses the pen image and Freehand its own image; both set only Title, ToolTip
                // and Icon.
                case ObjectTypes.Path:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.Path,
                        Title = Resources.Strings.Resources.TITLE_PATH,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_PATH,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_Pen),
                    };

                case ObjectTypes.Freehand:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.Freehand,
                        Title = Resources.Strings.Resources.TITLE_FREEHAND,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_FREE_HAND,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_FreeHand),
                    };

                // Returned even when rhinestones are unsupported; the filtering happens only in
                // GetObjectList.
                case ObjectTypes.Rhinestone:
                    return new ObjectModeDisplayObject()
                    {
                        Type = ObjectTypes.Rhinestone,
                        Title = Resources.Strings.Resources.TITLE_RHINESTONE,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_RHINESTONE_INSERT,
                        Icon = srv.GetImagePath(ImageResourceTypes.ObjectMode_Rhinestone),
                    };

                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the categories in a fixed order: shapes, borders and logos always come first,
        /// then each optional category whose feature the support service reports, in the order of
        /// the blocks below. Each JSON string holds one ObjectCategory. After that, missing SVG
        /// data is filled in and category Ids are copied down to the objects.
        /// </summary>
        public virtual ObservableCollection<ObjectCategory> GetObjectCategoryCollection()
        {
            // Resolved once and reused for every feature check below.
            var serviceSupported = CDI.Resolve<ISupportFunctionService>();

            //形状の追加
            var objectCategoryList = new ObservableCollection<ObjectCategory>();
            // Any exception while loading, deserialising or post-processing makes the method
            // return null instead of a partial collection. That includes a null category, or null
            // sub-lists reached in the passes at the end.
            try
            {
                var shapes = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetShapesJsonString());
                var borders = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetBordersJsonString());
                var logos = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetLogosJsonString());
                // Each category gets its name and icon right after parsing, before the SVG and Id
                // passes at the end.
                objectCategoryList.Add(updateObjectCategoryInformation(shapes));
                objectCategoryList.Add(updateObjectCategoryInformation(borders));
                objectCategoryList.Add(updateObjectCategoryInformation(logos));

                // リラフォン対応
                if (serviceSupported.IsRhinestoneSupported())
                {
                    var rhinestone = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetRhinestoneJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(rhinestone));
                }

                // スタンプ対応
                if (serviceSupported.IsStampSupported())
                {
                    // Stamp, foil, roll feeder, perforating and vinyl blade all follow the same
                    // pattern: one support check, one JSON string, one category.
                    var stamp = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetStampJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(stamp));
                }

                // 線エンボス対応
                if (serviceSupported.IsEmbossSupported())
                {
                    // Both emboss categories depend on the same IsEmbossSupported check, so emboss
                    // support adds two entries. For example, with only rhinestone and emboss
                    // supported the order is shapes, borders, logos, rhinestone, line embossing,
                    // region embossing.
                    var lineEmbossing = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetLineEmbossingJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(lineEmbossing));
                }

                // 面エンボス対応
                if (serviceSupported.IsEmbossSupported())
                {
                    var regionEmbossing = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetRegionEmbossingJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(regionEmbossing));
                }

                // フォイル対応
                if (serviceSupported.IsFoilSupported())
                {
                    var regionFoil = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetFoilingJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(regionFoil));
                }

                // ロールフィーダー対応
                if (serviceSupported.IsRollFeederSupported())
                {
                    var rollFeeder = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetRollFeederJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(rollFeeder));
                }

                // ミシン目を入れるツールの対応
                if (serviceSupported.IsPerforatingSupported())
                {
                    var piercing = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetPerforatingJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(piercing));
                }

                // 倍厚カッター対応
                if (serviceSupported.IsVinylBladeSupported())
                {
                    var vinylBlade = JsonConvert.DeserializeObject<ObjectCategory>(ContentsLoader.GetVinylBladeJsonString());
                    objectCategoryList.Add(updateObjectCategoryInformation(vinylBlade));
                }

                // Both passes change the deserialised objects in place before the collection is
                // returned.
                UpdateSvgDataIfNeeded(objectCategoryList);
                UpdateObjectCategoryId(objectCategoryList);
                return objectCategoryList;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// カテゴリーIdを更新する
        /// </summary>
        private void UpdateObjectCategoryId(ObservableCollection<ObjectCategory> objectCategoryList)
        {
            // Copies each top-level category's Id onto every object in all of its subcategories;
            // for example, every object under a category with Id 3 gets ObjectCategoryId 3.
            for (int i = 0; i < objectCategoryList.Count; i++)
            {
                for (int j = 0; j < objectCategoryList[i].SubCategories.Count; j++)
                {
                    for (int k = 0; k < objectCategoryList[i].SubCategories[j].ObjectDatas.Count; k++)
                    {
                        objectCategoryList[i].SubCategories[j].ObjectDatas[k].ObjectCategoryId = objectCategoryList[i].Id;
                    }
                }
            }
        }

        // objects.json に SvgData がないものが混入しているので、その場合は値を詰めます。
        private void UpdateSvgDataIfNeeded(ObservableCollection<ObjectCategory> objectCategoryList)
        {
            // Only objects whose SvgData is null or empty are changed; non-empty SvgData is left
            // as it was read from the JSON.
            for (int i = 0; i < objectCategoryList.Count; i++)
            {
                for (int j = 0; j < objectCategoryList[i].SubCategories.Count; j++)
                {
                    for (int k = 0; k < objectCategoryList[i].SubCategories[j].ObjectDatas.Count; k++)
                    {
                        if (string.IsNullOrEmpty(objectCategoryList[i].SubCategories[j].ObjectDatas[k].SvgData))
                        {
                            // CreateSVGTag receives the top-level category's Type, not anything
                            // from the subcategory, so every object in one category is generated
                            // with the same type argument.
                            objectCategoryList[i].SubCategories[j].ObjectDatas[k].SvgData = objectCategoryList[i].SubCategories[j].ObjectDatas[k].CreateSVGTag(objectCategoryList[i].Type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes and returns the same instance. It sets the localised name and icon for the
        /// category's Type, and for shapes it also names each subcategory by Id. A Type without a
        /// case keeps the Name and Icon read from the JSON.
        /// </summary>
        private ObjectCategory updateObjectCategoryInformation(ObjectCategory category)
        {
            switch (category.Type)
            {
                // Shape is the only type whose subcategories are renamed; the other types keep
                // their subcategory names from the JSON.
                case MajorShapeTypes.Shape:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Shape);
                    category.Name = Resources.Strings.Resources.LABEL_SHAPE;
                    foreach (ObjectSubCategory sub in category.SubCategories)
                        {
                        // Ids 1 to 9 get their specific shape labels. Id 10 and any other Id, such
                        // as 0 or 11, get the Others label.
                        switch (sub.Id)
                        {
                            case 1:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_SQUARE;
                                break;
                            case 2:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_RECTANGLE;
                                break;
                            case 3:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_POLYGON;
                                break;
                            case 4:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_TRIANGLE;
                                break;
                            case 5:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_CIRCLE;
                                break;
                            case 6:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_ELLIPSE;
                                break;
                            case 7:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_HEART;
                                break;
                            case 8:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_STAR;
                                break;
                            case 9:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_ARROW;
                                break;
                            case 10:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_OTHERS;
                                break;
                            default:
                                sub.Name = Resources.Strings.Resources.LABEL_SHAPE_OTHERS;
                                break;
                        }
                    }
                    break;
                // Every remaining type follows the same pattern: an icon from IImagePathService
                // keyed by the matching MajorShape image type, plus a localised label.
                case MajorShapeTypes.Border:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Border);
                    category.Name = Resources.Strings.Resources.LABEL_BORDER;
                    break;
                case MajorShapeTypes.Logo:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Logo);
                    category.Name = Resources.Strings.Resources.LABEL_LOGO;
                    break;
                case MajorShapeTypes.Rhinestone:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Rhinestone);
                    category.Name = Resources.Strings.Resources.LABEL_RHINESTONE;
                    break;
                case MajorShapeTypes.Stamp:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Stamp);
                    category.Name = Resources.Strings.Resources.LABEL_STAMP;
                    break;
                case MajorShapeTypes.LineEmbossing:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_LineEmbossing);
                    category.Name = Resources.Strings.Resources.LABEL_LINE_EMBOSSING;
                    break;
                case MajorShapeTypes.RegionEmbossing:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_RegionEmbossing);
                    category.Name = Resources.Strings.Resources.LABEL_REGION_EMBOSSING;
                    break;
                case MajorShapeTypes.Foiling:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Foiling);
                    category.Name = Resources.Strings.Resources.LABEL_FOILING;
                    break;
                case MajorShapeTypes.RollFeeder:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_RollFeeder);
                    category.Name = Resources.Strings.Resources.LABEL_ROLLFEEDER_CONTENTS;
                    break;
                case MajorShapeTypes.Perforating:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_Perforating);
                    category.Name = Resources.Strings.Resources.LABEL_PIERCE_CONTENTS;
                    break;
                case MajorShapeTypes.VinylBlade:
                    category.Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.MajorShape_VinylBlade);
                    category.Name = Resources.Strings.Resources.LABEL_VINYL_BLADE_CONTENTS;
                    break;
            }

            // Androidはアイテムを無効にしている場合はカテゴリパネルを出さないため固定値trueとしました
            category.IsItemEnabled = true;
            // Returning the argument lets the caller parse, update and add a category in one
            // expression.
            return category;
        }

        /// <summary>
        /// Uses the same filter as GetObjectList: every ControlModeTypes value, with Rhinestone
        /// kept only when supported, run immediately by ToList.
        /// </summary>
        public virtual IEnumerable<ControlModeTypes> GetControlList()
        {
            return EnumExtension.GetValues<ControlModeTypes>()
                .Where((type) =>
                {
                    // リラフォン対応
                    if (type == ControlModeTypes.Rhinestone)
                    {
                        return CDI.Resolve<ISupportFunctionService>().IsRhinestoneSupported();
                    }
                    return true;
                })
                .ToList();
        }

        /// <summary>
        /// Unlike GetObjectDisplayObject, each case resolves the image service itself, so the null
        /// default resolves nothing. Any ControlModeTypes value not listed returns null.
        /// </summary>
        public virtual ControlModeDisplayObject GetControlDisplayObject(ControlModeTypes controlMode)
        {
            switch (controlMode)
            {
                case ControlModeTypes.Property:
                    return new ControlModeDisplayObject()
                    {
                        Type = ControlModeTypes.Property,
                        Title = Resources.Strings.Resources.TITLE_PROPERTY,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_PROPERTY,
                        Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.ControlMode_Property)
                    };

                case ControlModeTypes.Edit:
                    return new ControlModeDisplayObject()
                    {
                        Type = ControlModeTypes.Edit,
                        Title = Resources.Strings.Resources.TITLE_EDIT,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_EDIT,
                        Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.ControlMode_Edit)
                    };

                case ControlModeTypes.Layer:
                    return new ControlModeDisplayObject()
                    {
                        Type = ControlModeTypes.Layer,
                        Title = Resources.Strings.Resources.TITLE_LAYER,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_LAYERS,
                        Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.ControlMode_Layer)
                    };

                case ControlModeTypes.EditArea:
                    return new ControlModeDisplayObject()
                    {
                        Type = ControlModeTypes.EditArea,
                        Title = Resources.Strings.Resources.TITLE_ARTBOARD,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_ARTBOARD,
                        Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.ControlMode_EditArea)
                    };

                // Built here even when rhinestones are unsupported; only GetControlList filters it
                // out.
                case ControlModeTypes.Rhinestone:
                    return new ControlModeDisplayObject()
                    {
                        Type = ControlModeTypes.Rhinestone,
                        Title = Resources.Strings.Resources.TITLE_RHINESTONE,
                        ToolTip = Resources.Strings.Resources.TOOLTIP_RHINESTONE,
                        Icon = CDI.Resolve<IImagePathService>().GetImagePath(ImageResourceTypes.ControlMode_Rhinestone),
                    };

                default:
                    return null;
            }
        }
    }
}
