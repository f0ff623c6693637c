/*
 * Maps the image resource kinds used by shared UI code to Mac image resource names. Enum kinds are
 * looked up in a fixed table, and string keys are cut down to a bare file name, so both overloads
 * return names without folders or extensions.
 */
using System.Collections.Generic;
using RenveLor.Core.Services;
using RenveLor.Mac.Utils;

namespace RenveLor.Mac.Services
{
    class ImagePathService : IImagePathService
    {
        /// <summary>
        /// Built once for the type and shared by every instance. Entries are grouped into object,
        /// shape, navigator, rhinestone arrange, text alignment, path direction, offset and alert
        /// icons. A duplicate key in this initializer would throw while the type initializes, so
        /// each enum value may appear only once. Nothing in the class writes to the table after it
        /// is built.
        /// </summary>
        static Dictionary<ImageResourceTypes, string> resourceMap = new Dictionary<ImageResourceTypes, string>(){
            { ImageResourceTypes.ObjectShape, "ic_shape" },
            { ImageResourceTypes.ObjectText, "ic_text" },
            { ImageResourceTypes.ObjectImage, "ic_image" },
            { ImageResourceTypes.ObjectImageTrace, "ic_imgtrace" },
            { ImageResourceTypes.ObjectPath, "ic_path" },
            { ImageResourceTypes.ObjectFreehand, "ic_freehand" },
            { ImageResourceTypes.ObjectPathRhinestone, "ic_path_rhinestone" },
            
            // Shape
            { ImageResourceTypes.ShapeBasic, "shape_basic" },
            { ImageResourceTypes.ShapeBorder, "shape_border" },
            { ImageResourceTypes.ShapeLogo, "shape_logo" },
            { ImageResourceTypes.ShapeRhinestone, "shape_rhinestone" },
            { ImageResourceTypes.ShapeStamp, "shape_stamp" },
            { ImageResourceTypes.ShapeLineEmbossing, "shape_lineembossing" },
            { ImageResourceTypes.ShapeRegionEmbossing, "shape_regionembossing" },
            { ImageResourceTypes.ShapeFoiling, "shape_foiling" },
            { ImageResourceTypes.ShapeRollFeeder, "shape_rollfeeder" },
            { ImageResourceTypes.ShapePerforating,  "shape_perforating" },
			{ ImageResourceTypes.ShapeVinylBlade,  "shape_vinylblade" },

            { ImageResourceTypes.NavigatorProperty, "ic_property" },
            { ImageResourceTypes.NavigatorEdit, "ic_edit" },
            { ImageResourceTypes.NavigatorRhinestone, "ic_rhinestone" },
            { ImageResourceTypes.NavigatorLayer, "ic_layer" },
            { ImageResourceTypes.NavigatorArtboard, "ic_artboard" },
            
            { ImageResourceTypes.NavigatorArrangeNone, "btn_ic_rs_arrange_none" },
            { ImageResourceTypes.NavigatorArrangeAlong, "btn_ic_rs_arrange_along" },
            { ImageResourceTypes.NavigatorArrangeLattice, "btn_ic_rs_arrange_lattice" },
            { ImageResourceTypes.NavigatorArrangeContour, "btn_ic_rs_arrange_contour" },
            { ImageResourceTypes.NavigatorArrangeCircular, "btn_ic_rs_arrange_circular" },
            { ImageResourceTypes.NavigatorArrangeFit, "btn_ic_rs_arrange_fit" },

            { ImageResourceTypes.TextHAlignLeft,  "ic_text_align_horizontal_left" },
            { ImageResourceTypes.TextHAlignCenter, "ic_text_align_horizontal_center" },
            { ImageResourceTypes.TextHAlignRight, "ic_text_align_horizontal_right" },
            { ImageResourceTypes.TextHAlignDistribute,  "ic_text_align_horizontal_distribute" },

            { ImageResourceTypes.TextVAlignBottom,  "ic_text_align_vertical_bottom" },
            { ImageResourceTypes.TextVAlignCenter,  "ic_text_align_vertical_middle" },
            { ImageResourceTypes.TextVAlignTop, "ic_text_align_vertical_top" },
            
            { ImageResourceTypes.TextPathDirectionStartToEnd,  "ic_text_pathdirection_starttoend" },
            { ImageResourceTypes.TextPathDirectionEndtoStart,  "ic_text_pathdirection_endtostart" },
            
            { ImageResourceTypes.ObjectOffsetOutward,  "ic_offset_outword" },
            { ImageResourceTypes.ObjectOffsetInward,  "ic_offset_inword" },
            { ImageResourceTypes.ObjectOffsetRoundCorner,  "ic_offset_corner_round" },
            { ImageResourceTypes.ObjectOffsetBevelCorner,  "ic_offset_corner_bevel" },
            { ImageResourceTypes.ObjectOffsetExcludeInside,  "ic_offset_delete" },
            { ImageResourceTypes.ObjectOffsetDrawPath,  "ic_s_draw" },
            { ImageResourceTypes.ObjectOffsetExcludeOutside,  "ic_offset_leave" },

            { ImageResourceTypes.AlertCheckTick,  "alert_check" },
            { ImageResourceTypes.AlertInfo,  "alert_info" },
            { ImageResourceTypes.AlertHelp,  "alert_help" },
            { ImageResourceTypes.AlertCross,  "alert_error" },
            { ImageResourceTypes.AlertWarning,  "alert_warning" },
        };
        
        /// <summary>
        /// Only reads the shared table, so concurrent lookups see the same fixed mapping.
        /// </summary>
        public string GetImagePath(ImageResourceTypes type)
        {
            string resource;
            // A kind without an entry gets an empty string instead of an exception, so callers
            // must be ready for an empty name.
            if (resourceMap.TryGetValue(type, out resource))
                return resource;

            return "";
        }

        public string GetImagePath(string key)
        {
            // Strips both directory and extension, so "icons/ic_shape.png" becomes "ic_shape"; a
            // null key gives null.
            return System.IO.Path.GetFileNameWithoutExtension(key);
        }
    }
}
