/*
 * Turns an ImageResourceTypes value into a WPF pack URI for a XAML image under the application's
 * Resources/Image folder, using one static lookup table shared by every instance. GetImagePath is
 * the only reader of the table, and a value with no entry gets a fixed fallback file name instead
 * of a pack URI.
 */
using System.Collections.Generic;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class ImagePathService : IImagePathService
    {
        /// <summary>
        /// Keys are enum values and values are paths relative to Resources/Image; the folder part
        /// groups icons by the panel or dialog that shows them. A key may appear only once, because
        /// a duplicate would make the collection initializer throw when the class is first used.
        /// The numbered RhinestoneArrange entries are listed out of numeric order, and each number
        /// is tied only to the file named beside it.
        /// </summary>
        private static Dictionary<ImageResourceTypes, string> resourceMap = new Dictionary<ImageResourceTypes, string>
        {
            { ImageResourceTypes.ObjectPanelShape, "ObjectPanel/ic_shape.xaml" },
            { ImageResourceTypes.ObjectPanelText, "ObjectPanel/ic_text.xaml" },
            { ImageResourceTypes.ObjectPanelImage, "ObjectPanel/ic_image.xaml" },
            { ImageResourceTypes.ObjectPanelImageTrace, "ObjectPanel/ic_imgtrace.xaml" },
            { ImageResourceTypes.ObjectPanelPath, "ObjectPanel/ic_path.xaml" },
            { ImageResourceTypes.ObjectPanelFreehand, "ObjectPanel/ic_freehand.xaml" },
            { ImageResourceTypes.ObjectPanelRhinestonePath, "ObjectPanel/ic_path_rhinestone.xaml" },
            { ImageResourceTypes.ShapeBasic, "ObjectPanel/shape_basic.xaml" },
            { ImageResourceTypes.ShapeBorder, "ObjectPanel/shape_border.xaml" },
            { ImageResourceTypes.ShapeLogo, "ObjectPanel/shape_logo.xaml" },
            { ImageResourceTypes.ShapeRhinestone, "ObjectPanel/shape_rhinestone.xaml" },
            { ImageResourceTypes.ShapeStamp, "ObjectPanel/shape_stamp.xaml" },
            { ImageResourceTypes.ShapeLineEmbossing, "ObjectPanel/shape_lineembossing.xaml" },
            { ImageResourceTypes.ShapeRegionEmbossing, "ObjectPanel/shape_regionembossing.xaml" },
            { ImageResourceTypes.ShapeFoiling, "ObjectPanel/shape_foiling.xaml" },
            { ImageResourceTypes.ShapeRollFeeder, "ObjectPanel/shape_rollfeeder.xaml" },
            { ImageResourceTypes.ShapePerforating, "ObjectPanel/shape_perforating.xaml" },
            { ImageResourceTypes.ShapeVinylBlade, "ObjectPanel/shape_vinylblade.xaml" },
            { ImageResourceTypes.ControlPanelProperty, "ControlPanel/ic_property.xaml" },
            { ImageResourceTypes.ControlPanelEdit, "ControlPanel/ic_edit.xaml" },
            { ImageResourceTypes.ControlPanelLayer, "ControlPanel/ic_layer.xaml" },
            { ImageResourceTypes.ControlPanelArtBoard, "ControlPanel/ic_artboard.xaml" },
            { ImageResourceTypes.ControlPanelRhinestone, "ControlPanel/ic_rhinestone.xaml" },
            { ImageResourceTypes.RhinestoneArrangeNone, "Rhinestone/btn_ic_rs_arrange_none.xaml" },
            { ImageResourceTypes.RhinestoneArrange1, "Rhinestone/btn_ic_rs_arrange_along.xaml" },
            { ImageResourceTypes.RhinestoneArrange4, "Rhinestone/btn_ic_rs_arrange_circular.xaml" },
            { ImageResourceTypes.RhinestoneArrange2, "Rhinestone/btn_ic_rs_arrange_contour.xaml" },
            { ImageResourceTypes.RhinestoneArrange5, "Rhinestone/btn_ic_rs_arrange_fit.xaml" },
            { ImageResourceTypes.RhinestoneArrange3, "Rhinestone/btn_ic_rs_arrange_lattice.xaml" },
            { ImageResourceTypes.TextPropertyAlignCenter, "Common/ic_text_align_horizontal_center.xaml" },
            { ImageResourceTypes.TextPropertyAlignLeftEdge, "Common/ic_text_align_horizontal_left.xaml" },
            { ImageResourceTypes.TextPropertyAlignRightEdge, "Common/ic_text_align_horizontal_right.xaml" },
            { ImageResourceTypes.TextPropertyAlignEqualDist, "Common/ic_text_align_horizontal_distribute.xaml" },
            { ImageResourceTypes.TextPropertyAlignBottom, "Common/ic_text_align_vertical_bottom.xaml" },
            { ImageResourceTypes.TextPropertyAlignMiddle, "Common/ic_text_align_vertical_middle.xaml" },
            { ImageResourceTypes.TextPropertyAlignTop, "Common/ic_text_align_vertical_top.xaml" },
            { ImageResourceTypes.TextPropertyDirectionLocal, "Common/ic_text_pathdirection_starttoend.xaml" },
            { ImageResourceTypes.TextPropertyDirectionGlobal, "Common/ic_text_pathdirection_endtostart.xaml" },
            { ImageResourceTypes.AlertIconInfo, "MessageDialog/alert_info.xaml" },
            { ImageResourceTypes.AlertIconQuestion, "MessageDialog/alert_help.xaml" },
            { ImageResourceTypes.AlertIconSuccess, "MessageDialog/alert_check.xaml" },
            { ImageResourceTypes.AlertIconWarning, "MessageDialog/alert_warning.xaml" },
            { ImageResourceTypes.AlertIconError, "MessageDialog/alert_error.xaml" },
        };

        /// <summary>
        /// Joins the fixed prefix with the table entry, so ControlPanelLayer yields the prefix
        /// followed by ControlPanel/ic_layer.xaml.
        /// </summary>
        public string GetImagePath(ImageResourceTypes type)
        {
            // Pack URI prefix for resources compiled into the application assembly. Each table
            // path is appended directly with no separator added, so the prefix must keep its
            // trailing slash.
            const string resourcePath = "pack://application:,,,/Resources/Image/";
            // TryGetValue avoids a KeyNotFoundException for enum values that have no entry in the
            // table.
            var found = resourceMap.TryGetValue(type, out var path);
            if (found)
            {
                // Only found entries get the pack prefix. The fallback below is returned as a bare
                // file name, so an unmapped value gives callers a relative name rather than a pack
                // URI.
                return resourcePath + path;
            }

            // 仮パスを返す
            return "dummy_mat.png";
        }
    }
}
