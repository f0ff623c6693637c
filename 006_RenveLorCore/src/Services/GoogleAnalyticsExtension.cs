/*
 * Converts enum values from the editor, the geometry library and the view models into the fixed
 * strings reported as analytics categories and labels. Each method is a single switch, comparison
 * or ToString call and keeps no state. Several are declared with this and can be called on the
 * value; the rest are plain static helpers that take the value as an argument. Every switch ends
 * in a default, so any value not named in a case, including members added to an enum later,
 * reports the default string.
 */
using RenveLor.Core.Utils;
using RenveLor.Core.ViewModels;

using ScanCanvas.Text;


namespace RenveLor.Core.Services
{
    public static class GoogleAnalyticsExtension
    {
        public static string GetProxyKind(this RenveLor.Core.Utils.ProxyMode pm)
        {
            switch (pm)
            {
                // Only PM_AUTO and PM_MANUAL are named; any other ProxyMode value reports No
                // Proxy.
                case  ProxyMode.PM_AUTO:
                    return "Auto Proxy";
                case ProxyMode.PM_MANUAL:
                    return "Manual Proxy";
                default:
                    return "No Proxy";
            }
        }

        public static string GetOriginalLineKind(this ScanCanvas.Figure.OffsetSelectedOriginalLine originalLine)
        {
            switch (originalLine)
            {
                // OSOL_NoEffect reports Delete and OSOL_ChangeToCutLine reports SetToDrawingLine;
                // every other value reports LeaveAsIs.
                case ScanCanvas.Figure.OffsetSelectedOriginalLine.OSOL_NoEffect:
                    return "Delete";
                case ScanCanvas.Figure.OffsetSelectedOriginalLine.OSOL_ChangeToCutLine:
                    return "SetToDrawingLine";
                default:
                    return "LeaveAsIs";
            }
        }

        /// <summary>
        /// Not an extension method. Any direction other than Fd_Horizontal reports Vertical.
        /// </summary>
        public static string GetFlipDirectionKind(RenveLor.Core.ViewModels.FlipDirection direction)
        {
            if (direction == FlipDirection.Fd_Horizontal)
            {
                return "Horizontal";
            }
            else
            {
                return "Vertical";
            }
        }

        /// <summary>
        /// This method and the two after it use ToString, which gives the member name, or the
        /// number as text for a value matching no member. Renaming a member therefore changes the
        /// reported string.
        /// </summary>
        public static string GetLinePropertyKind(this ScanCanvas.Figure.LineProperty.CutDrawType type)
        {
            return type.ToString();
        }

        public static string GetAlignPositionKind(this AlignPosition pos)
        {
            return pos.ToString();
        }

        public static string GetPathDirectionKind(this FittingDirection dir)
        {
            return dir.ToString();
        }

        /// <summary>
        /// TOP and CENTER are reported in title case; anything else reports Bottom.
        /// </summary>
        public static string GetGeometryPositionKind(this GeometryPosition pos)
        {
            switch (pos)
            {
                case GeometryPosition.TOP:
                    return "Top";
                case GeometryPosition.CENTER:
                    return "Center";
                default:
                    return "Bottom";
            }
        }

        /// <summary>
        /// Top has no case of its own and comes from the default. CenterX reports Center and
        /// CenterY reports Middle. Horizontal and Vertical read the distribute labels from
        /// GoogleAnalyticsConsts; all other cases use literals.
        /// </summary>
        public static string GetAlignmentKind(AlignmentPosition ap)
        {
            switch (ap)                {
                case AlignmentPosition.Bottom:
                    return "Bottom";
                case AlignmentPosition.CenterX:
                    return "Center";
                case AlignmentPosition.CenterY:
                    return "Middle";
                case AlignmentPosition.Left:
                    return "Left";
                case AlignmentPosition.Right:
                    return "Right";
                case AlignmentPosition.Horizontal:
                    return GoogleAnalyticsConsts.GALabel_Distribute_Horizontal;
                case AlignmentPosition.Vertical:
                    return GoogleAnalyticsConsts.GALabel_Distribute_Vertical;
                default:
                    return "Top";
            }
        }

        /// <summary>
        /// Only u_MilliMeter reports mm; every other unit reports Inch.
        /// </summary>
        public static string GetUnitKind(ScanCanvas.Geometry.UnitConverter.Unit unit)
        {
            if (unit == ScanCanvas.Geometry.UnitConverter.Unit.u_MilliMeter)
            {
                return "mm";
            }
            return "Inch";
        }

        /// <summary>
        /// BringForward, BringToFront and SendBackward are named cases; SendToBack and any other
        /// value come from the default.
        /// </summary>
        public static string GetArrangeKindString(LayerTreeViewModel.ArrangeKind ak)
        {
            switch (ak)
            {
                case LayerTreeViewModel.ArrangeKind.BringForward:
                    return "BrintForward";
                case LayerTreeViewModel.ArrangeKind.BringToFront:
                    return "BringToFront";
                case LayerTreeViewModel.ArrangeKind.SendBackward:
                    return "SendBackward";
                default:
                    return "SendToBack";
            }
        }

        /// <summary>
        /// Weld comes from the default, so it also covers any PathfinderKind that is not named.
        /// </summary>
        public static string GetPathfinderKindString(PathfinderKind pk)
        {
            switch (pk)
            {
                case ViewModels.PathfinderKind.Divide:
                    return "Divide";
                case ViewModels.PathfinderKind.OverlapRemove:
                    return "RemoveOverlapped";
                case ViewModels.PathfinderKind.Subtract:
                    return "Subtract";
                default:
                    return "Weld";
            }
        }

        /// <summary>
        /// Logo reports the Words category, and Border through Perforating each get their own
        /// category. Every other type reports Shapes.
        /// </summary>
        public static string GetSelectedObjectCategory(this MajorShapeTypes type)
        {
            switch (type)
            {
                case MajorShapeTypes.Border:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Borders;
                case MajorShapeTypes.Logo:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Words;
                case MajorShapeTypes.Stamp:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Stamp;
                case MajorShapeTypes.Rhinestone:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Rhinestone;
                case MajorShapeTypes.LineEmbossing:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_LineEmbossing;
                case MajorShapeTypes.RegionEmbossing:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_RegionEmbossing;
                case MajorShapeTypes.Foiling:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Foiling;
                case MajorShapeTypes.RollFeeder:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_RollFeeder;
                case MajorShapeTypes.Perforating:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Perforating;
                default:
                    return GoogleAnalyticsConsts.GACategory_PC_ObjectPanel_Shapes;
            }
        }

        /// <summary>
        /// Four modes have their own category, with EditArea reporting the Artboard category; all
        /// others report Properties.
        /// </summary>
        public static string GetSelectedControlCategory(this ControlModeTypes type)
        {
            switch (type)
            {
                case ControlModeTypes.Edit:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit;
                case ControlModeTypes.EditArea:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Artboard;
                case ControlModeTypes.Layer:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers;
                case ControlModeTypes.Rhinestone:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone;
                default:
                    return GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Properties;
            }
        }

        /// <summary>
        /// None is listed explicitly and is also the default, so unnamed patterns report None.
        /// OuterBorder reports Outline.
        /// </summary>
        public static string GetRhinestoneArrangementLabel(this ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns pattern)
        {
            switch (pattern)
            {
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.None:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_None;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.OuterBorder:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Outline;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.Contour:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Contour;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.Circular:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Circular;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.Hybrid:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Hybrid;
                case ScanCanvas.Rhinestone.RhinestoneManager.ArrangementPatterns.Grid:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_Grid;
                default:
                    return GoogleAnalyticsConsts.GALabel_RS_Pattern_None;
            }
        }

        /// <summary>
        /// Not an extension method. Space and rectangle specifications map to their labels, and any
        /// other type maps to Recursive.
        /// </summary>
        public static string GetWeedingBoxLabel(ScanCanvas.Figure.WeedBoxType type)
        {
            switch (type)
            {
                case ScanCanvas.Figure.WeedBoxType.WBT_SpaceSpecification:
                    return GoogleAnalyticsConsts.GALabel_WeedingBox_Style_Spacing;
                case ScanCanvas.Figure.WeedBoxType.WBT_RectSpecification:
                    return GoogleAnalyticsConsts.GALabel_WeedingBox_Style_Rectangle;
                default: 
                    return GoogleAnalyticsConsts.GALabel_WeedingBox_Style_Recursive;

            }
        }

    }
}
