/*
 * Maps each ImageResourceTypes value to an image resource name through a fixed static table,
 * giving an empty string for any value the table lacks. The table covers favourite-category icons,
 * shape categories, tabs, rhinestone arrangement buttons, text alignment and path direction icons,
 * and alert icons.
 */
using System.Collections.Generic;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    public class ImagePathService : IImagePathService
    {
        /// <summary>
        /// The static table is built once when the class is first used and shared by every
        /// instance; its values are bare names with no folder or file extension.
        /// </summary>
        public string GetImagePath(ImageResourceTypes type)
        {
            string path;
            // TryGetValue avoids the KeyNotFoundException an indexer would throw, so any enum
            // value without a row falls through instead of failing.
            if (resourceMap.TryGetValue(type, out path))
            {
                return path;
            }
            // Returning an empty string instead of null keeps string operations on the result from
            // throwing.
            return "";
        }

        //犧牲少量的記憶體換取資源的管理
        private static Dictionary<ImageResourceTypes, string> resourceMap = new Dictionary<ImageResourceTypes, string>()
        {
            {ImageResourceTypes.Category_FaveIcon_Shape, "ic_shape"},
            {ImageResourceTypes.Category_FaveIcon_Text, "ic_text"},
            {ImageResourceTypes.Category_FaveIcon_Image, "ic_image"},
            {ImageResourceTypes.Category_FaveIcon_Trace, "ic_imgtrace"},
            {ImageResourceTypes.Category_FaveIcon_Path, "ic_path"},
            {ImageResourceTypes.Category_FaveIcon_Freehand, "ic_freehand"},
            {ImageResourceTypes.Category_FaveIcon_PathRhinestone, "ic_path_rhinestone"},

            {ImageResourceTypes.ShapeCategory_Basic, "shape_basic"},
            {ImageResourceTypes.ShapeCategory_Border, "shape_border"},

            {ImageResourceTypes.ShapeCategory_Logo, "shape_logo"},
            {ImageResourceTypes.ShapeCategory_Rhinestone, "shape_rhinestone"},
            {ImageResourceTypes.ShapeCategory_Stamp, "shape_stamp"},
            {ImageResourceTypes.ShapeCategory_LineEmbossing, "shape_lineembossing"},
            {ImageResourceTypes.ShapeCategory_RegionEmbossing, "shape_regionembossing"},
            {ImageResourceTypes.ShapeCategory_Foiling, "shape_foiling"},
            {ImageResourceTypes.ShapeCategory_RollFeeder, "shape_rollfeeder"},
            {ImageResourceTypes.ShapeCategory_Perforating, "shape_perforating"},
            {ImageResourceTypes.ShapeCategory_VinylBlade, "shape_vinylblade"},

            {ImageResourceTypes.Tab_Property, "ic_property"},
            {ImageResourceTypes.Tab_Edit, "ic_edit"},
            {ImageResourceTypes.Tab_Rhinestone, "ic_rhinestone"},
            {ImageResourceTypes.Tab_Layer, "ic_layer"},
            {ImageResourceTypes.Tab_Artboard, "ic_artboard"},
            {ImageResourceTypes.RSArrange_Arrangement_None, "btn_ic_rs_arrange_none"},
            {ImageResourceTypes.RSArrange_Arrangement_Along, "btn_ic_rs_arrange_along"},
            {ImageResourceTypes.RSArrange_Arrangement_Lattice, "btn_ic_rs_arrange_lattice"},
            {ImageResourceTypes.RSArrange_Arrangement_Contour, "btn_ic_rs_arrange_contour"},
            {ImageResourceTypes.RSArrange_Arrangement_Circular, "btn_ic_rs_arrange_circular"},
            {ImageResourceTypes.RSArrange_Arrangement_Fit, "btn_ic_rs_arrange_fit"},
            {ImageResourceTypes.HorizontalLeft, "ic_text_align_horizontal_left"},
            {ImageResourceTypes.HorizontalCenter, "ic_text_align_horizontal_center"},
            {ImageResourceTypes.HorizontalRight, "ic_text_align_horizontal_right"},
            {ImageResourceTypes.HorizontalDistribute, "ic_text_align_horizontal_distribute"},
            {ImageResourceTypes.VerticalTop, "ic_text_align_vertical_top"},
            {ImageResourceTypes.VerticalCenter, "ic_text_align_vertical_middle"},
            {ImageResourceTypes.VerticalBottom, "ic_text_align_vertical_bottom"},
            {ImageResourceTypes.PathDirection_DownLeft, "ic_text_pathdirection_starttoend"},
            {ImageResourceTypes.PathDirection_UpRight, "ic_text_pathdirection_endtostart"},

            {ImageResourceTypes.Common_AlertIconCheck, "alert_check"},
            {ImageResourceTypes.Common_AlertIconInfo, "alert_info"},
            {ImageResourceTypes.Common_AlertIconQuestion, "alert_help"},
            {ImageResourceTypes.Common_AlertIconStop, "alert_error"},
            {ImageResourceTypes.Common_AlertIconWarning, "alert_warning"},
        };
    }
}
