/*
 * Drives the application's main menu bar from one enum of menu kinds. getEnum maps each item to a
 * MainMenuTypes value, and that value selects a localized title, a visibility rule, an enablement
 * check, a shortcut for a few kinds, and the view-model command to run. The public Set... methods
 * start at the top-level items of NSApplication's main menu and recurse through every submenu to
 * apply titles, targets and hidden state. GetEnabled, Execute and UpdateLabelText act on one item
 * at a time. GetEnabled and Execute share one split: a text view or web view responder, or a
 * modal, limits them to standard edit actions; otherwise each kind goes to a command on
 * MainViewModel or one of its child view models, with analytics events for many kinds.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Collections.Generic;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using RenveLor.Mac;
using ScanCanvas.Geometry;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using ScanCanvas.Figure;
using RenveLor.Mac.Views.Cell;
using RenveLor.Core.Utils;

namespace RenveLor.Mac.Utils
{
    /// <summary>
    /// Apart from the static title table this class holds no state: every member other than the
    /// constructor is static, so callers reach the menu logic through the type name. An instance
    /// made with the public constructor carries nothing of its own.
    /// </summary>
    public class MainMenuUtils
    {
        /// <summary>
        /// Maps each menu kind to its localized title, and setLabel reads it through getLabelText.
        /// The values are read from the resource class once, when this static field is initialized,
        /// so the dictionary keeps the strings of the culture current at that moment. No_Menu is
        /// the only kind with no entry. Edit_Duplicate and Layer_Duplicate share one string. The
        /// File, Edit and Help top-level titles get a space appended, so they differ from the raw
        /// resource text by that trailing space.
        /// </summary>
        static Dictionary<MainMenuTypes, string> title_labels = new Dictionary<MainMenuTypes, string>
        {
            { MainMenuTypes.File_New, Resources.Strings.Resources.FILE_MENU_NEW },
            { MainMenuTypes.File_Open, Resources.Strings.Resources.FILE_MENU_OPEN },
            { MainMenuTypes.File_RecentFiles, Resources.Strings.Resources.FILE_MENU_RECENT_FILES },
            { MainMenuTypes.File_Save, Resources.Strings.Resources.FILE_MENU_SAVE },
            { MainMenuTypes.File_SaveAs, Resources.Strings.Resources.FILE_MENU_SAVE_AS },
            { MainMenuTypes.File_Import, Resources.Strings.Resources.FILE_MENU_IMPORT },
            { MainMenuTypes.File_ImportFromMachine, Resources.Strings.Resources.FILE_MENU_IMPORT_FROM_MACHINE },
            { MainMenuTypes.File_ImportFCMFromMachine, Resources.Strings.Resources.FILE_MENU_IMPORT_FCM_DATA_FROM_MACHINE },
            { MainMenuTypes.File_ImportScanDataFromMachine, Resources.Strings.Resources.FILE_MENU_IMPORT_SCAN_DATA_FROM_MACHINE },
            { MainMenuTypes.File_ExportPDF, Resources.Strings.Resources.FILE_MENU_EXPORT_PDF },
            { MainMenuTypes.File_ExportPDF_Image, Resources.Strings.Resources.FILE_MENU_EXPORT_PDF_IMAGE },
            { MainMenuTypes.File_ExportPDF_All, Resources.Strings.Resources.FILE_MENU_EXPORT_PDF_ALL },
            { MainMenuTypes.File_ExportFCM, Resources.Strings.Resources.FILE_MENU_EXPORT_TRANSFER },
            { MainMenuTypes.Edit_Undo, Resources.Strings.Resources.EDIT_MENU_UNDO },
            { MainMenuTypes.Edit_Redo, Resources.Strings.Resources.EDIT_MENU_REDO },
            { MainMenuTypes.Edit_Cut, Resources.Strings.Resources.EDIT_MENU_CUT },
            { MainMenuTypes.Edit_Copy, Resources.Strings.Resources.EDIT_MENU_COPY },
            { MainMenuTypes.Edit_Paste, Resources.Strings.Resources.EDIT_MENU_PASTE },
            { MainMenuTypes.Edit_Duplicate, Resources.Strings.Resources.LAYER_MENU_DUPLICATE },
            { MainMenuTypes.Edit_FillPage, Resources.Strings.Resources.EDIT_MENU_FILL_PAGE },
            { MainMenuTypes.Edit_SelectAll, Resources.Strings.Resources.EDIT_MENU_SELECT_ALL },
            { MainMenuTypes.Edit_DelsectAll, Resources.Strings.Resources.EDIT_MENU_CLEAR_SELECTION },
            { MainMenuTypes.Edit_Line, Resources.Strings.Resources.EDIT_MENU_CHANGE_LINE_ATTRIBUTE },
            { MainMenuTypes.Edit_Line_Cut, Resources.Strings.Resources.LINE_ATTRIBUTE_CUT },
            { MainMenuTypes.Edit_Line_Draw, Resources.Strings.Resources.LINE_ATTRIBUTE_DRAW },
            { MainMenuTypes.Edit_Line_Perforating, Resources.Strings.Resources.LINE_ATTRIBUTE_PIERCE },
            { MainMenuTypes.Edit_Resize, Resources.Strings.Resources.EDIT_MENU_RESIZE },
            { MainMenuTypes.Edit_Flip, Resources.Strings.Resources.EDIT_MENU_MIRROR },
            { MainMenuTypes.Edit_Flip_Horizontal, Resources.Strings.Resources.EDIT_MENU_MIRROR_HORIZONTALLY },
            { MainMenuTypes.Edit_Flip_Vertical, Resources.Strings.Resources.EDIT_MENU_MIRROR_VERTICALLY },
            { MainMenuTypes.Edit_Align, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT },
            { MainMenuTypes.Edit_Align_Left, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT_ALIGN_LEFT },
            { MainMenuTypes.Edit_Align_Center, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT_ALIGN_CENTER },
            { MainMenuTypes.Edit_Align_Right, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT_ALIGN_RIGHT },
            { MainMenuTypes.Edit_Align_Top, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT_ALIGN_TOP },
            { MainMenuTypes.Edit_Align_Middle, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT_ALIGN_MIDDLE },
            { MainMenuTypes.Edit_Align_Bottom, Resources.Strings.Resources.EDIT_MENU_ALIGNMENT_ALIGN_BOTTOM },
            { MainMenuTypes.Edit_Distribute_Horizontal, Resources.Strings.Resources.EDIT_MENU_DISTRIBUTE_HORIZONTALLY },
            { MainMenuTypes.Edit_Distribute_Vertical, Resources.Strings.Resources.EDIT_MENU_DISTRIBUTE_VERTICALLY },
            { MainMenuTypes.Edit_Overlap, Resources.Strings.Resources.EDIT_MENU_PATHFINDER },
            { MainMenuTypes.Edit_Overlap_Weld, Resources.Strings.Resources.EDIT_MENU_PATHFINDER_WELD },
            { MainMenuTypes.Edit_Overlap_Divide, Resources.Strings.Resources.EDIT_MENU_PATHFINDER_DEVIDE },
            { MainMenuTypes.Edit_Overlap_Remove, Resources.Strings.Resources.EDIT_MENU_PATHFINDER_REMOVE_OVERLAP },
            { MainMenuTypes.Edit_Overlap_Subtract, Resources.Strings.Resources.EDIT_MENU_PATHFINDER_SUBSTRACT },
            { MainMenuTypes.Edit_Overlap_Crop, Resources.Strings.Resources.EDIT_MENU_PATHFINDER_CROP },
            { MainMenuTypes.Edit_PathFitting, Resources.Strings.Resources.MENU_FIT_TO_PATH },
            { MainMenuTypes.Edit_ConvertToShape, Resources.Strings.Resources.MENU_CONVERT_TO_SHAPES },
            { MainMenuTypes.Edit_Offset, Resources.Strings.Resources.EDIT_MENU_CREATE_OFFSETLINE },
            { MainMenuTypes.Edit_WeedingBox, Resources.Strings.Resources.EDIT_MENU_CREATE_WEEDING_BOX },
            { MainMenuTypes.Layer_Duplicate, Resources.Strings.Resources.LAYER_MENU_DUPLICATE },
            { MainMenuTypes.Layer_Delete, Resources.Strings.Resources.LAYER_MENU_DELETE },
            { MainMenuTypes.Layer_Show, Resources.Strings.Resources.LAYER_MENU_SHOW },
            { MainMenuTypes.Layer_Hide, Resources.Strings.Resources.LAYER_MENU_HIDE },
            { MainMenuTypes.Layer_Lock, Resources.Strings.Resources.LAYER_MENU_LOCK },
            { MainMenuTypes.Layer_UnlockAll, Resources.Strings.Resources.LAYER_MENU_UN_LOCK_ALL },
            { MainMenuTypes.Layer_Group, Resources.Strings.Resources.LAYER_MENU_GROUP },
            { MainMenuTypes.Layer_Ungroup, Resources.Strings.Resources.LAYER_MENU_UNGROUP },
            { MainMenuTypes.Layer_Arrange, Resources.Strings.Resources.LAYER_MENU_ARRANGE },
            { MainMenuTypes.Layer_Bring_Front, Resources.Strings.Resources.LAYER_MENU_ARRANGE_BRING_TO_FRONT },
            { MainMenuTypes.Layer_Bring_Foward, Resources.Strings.Resources.LAYER_MENU_ARRANGE_BRING_FORWARD },
            { MainMenuTypes.Layer_Bring_Backward, Resources.Strings.Resources.LAYER_MENU_ARRANGE_SEND_BACKWARD },
            { MainMenuTypes.Layer_Bring_Back, Resources.Strings.Resources.LAYER_MENU_ARRANGE_SEND_TO_BACK },
            { MainMenuTypes.Display_ZoomIn, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_ZOOM_IN },
            { MainMenuTypes.Display_ZoomOut, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_ZOOM_OUT },
            { MainMenuTypes.Display_ZoomMat, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_FIT },
            { MainMenuTypes.Display_ZoomSelected, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_FIT_TO_SELECTION },
            { MainMenuTypes.Display_ZoomAll, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_FIT_TO_ALL_CONTENT },
            { MainMenuTypes.Display_ZoomTo, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_ZOOM_BY_PERCENT },
            { MainMenuTypes.Display_ZoomTo_25, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_25_PERCENT },
            { MainMenuTypes.Display_ZoomTo_50, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_50_PERCENT },
            { MainMenuTypes.Display_ZoomTo_100, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_100_PERCENT },
            { MainMenuTypes.Display_ZoomTo_200, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_200_PERCENT },
            { MainMenuTypes.Display_ZoomTo_400, Resources.Strings.Resources.DISPLAY_MENU_ZOOM_400_PERCENT },
            { MainMenuTypes.Display_Unit, Resources.Strings.Resources.DISPLAY_MENU_CHANGE_UNIT },
            { MainMenuTypes.Display_Unit_mm, Resources.Strings.Resources.DISPLAY_MENU_CHANGE_UNIT_MM },
            { MainMenuTypes.Display_Unit_inch, Resources.Strings.Resources.DISPLAY_MENU_CHANGE_UNIT_INCH },
            { MainMenuTypes.Display_ShowRuler, Resources.Strings.Resources.DISPLAY_MENU_SHOW_RULER },
            { MainMenuTypes.Display_HideMat, Resources.Strings.Resources.DISPLAY_MENU_HIDE_MAT },
            { MainMenuTypes.Display_HideGrid, Resources.Strings.Resources.DISPLAY_MENU_HIDE_GRID },
            { MainMenuTypes.Display_SnapGrid, Resources.Strings.Resources.DISPLAY_MENU_SNAP_TO_GRID },
            { MainMenuTypes.Premium_Sticker, Resources.Strings.Resources.FILE_MENU_STICKER },
            { MainMenuTypes.Premium_ShowPrintMark, Resources.Strings.Resources.PREMIUM_MENU_SHOW_PRINT_MARK },
            { MainMenuTypes.Premium_Tiling, Resources.Strings.Resources.PREMIUM_MENU_TILING },
            { MainMenuTypes.Help_QRG, Resources.Strings.Resources.TEXT_QUICK_START_GUIDE },
            { MainMenuTypes.Help_Premium, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_PREMIUM_FUNCTIONS },
            { MainMenuTypes.Help_Rhinestone, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_RHINESTONE },
            { MainMenuTypes.Help_Sticker, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_STICKER },
            { MainMenuTypes.Help_EIT, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_EIT },
            { MainMenuTypes.Help_RollFeeder, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_ROLLFEEDER },
            { MainMenuTypes.Help_Perforating, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_PERFORATING },
            { MainMenuTypes.Help_PrintToCut, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_PRINTTOCUT },
            { MainMenuTypes.Help_VBK, Resources.Strings.Resources.FILE_MENU_ONLINE_HELP_VBK },
            { MainMenuTypes.Help_Video, Resources.Strings.Resources.FILE_MENU_VIDEO_TUTORIAL_PAGE },
            { MainMenuTypes.Help_Support, Resources.Strings.Resources.FILE_MENU_SUPPORT_PAGE },
            { MainMenuTypes.Help_Language, Resources.Strings.Resources.FILE_MENU_LANGUAGE },
            { MainMenuTypes.Help_Proxy, Resources.Strings.Resources.FILE_MENU_PROXY },
            { MainMenuTypes.Help_Update, Resources.Strings.Resources.FILE_MENU_APP_UPDATE },
            { MainMenuTypes.Help_AccountSetting, Resources.Strings.Resources.FILE_MENU_ACCOUNT },
            { MainMenuTypes.Help_UpdateAccountInfo, Resources.Strings.Resources.FILE_MENU_UPDATE_ACCOUNT_INFO },
            { MainMenuTypes.Help_LogOut, Resources.Strings.Resources.FILE_MENU_LOGOUT },
            { MainMenuTypes.Help_License, Resources.Strings.Resources.FILE_MENU_LICENSE },
            { MainMenuTypes.Application_About, Resources.Strings.Resources.FILE_MENU_ABOUT },

            { MainMenuTypes.MainMenu_File, Resources.Strings.Resources.FILE_MENU_FILE + " " },
            { MainMenuTypes.MainMenu_Edit, Resources.Strings.Resources.FILE_MENU_EDIT + " " },
            { MainMenuTypes.MainMenu_Layer, Resources.Strings.Resources.LAYER_MENU_TITLE },
            { MainMenuTypes.MainMenu_Display, Resources.Strings.Resources.DISPLAY_MENU_TITLE },
            { MainMenuTypes.MainMenu_Premium, Resources.Strings.Resources.FILE_MENU_PREMIUM },
            { MainMenuTypes.MainMenu_Help, Resources.Strings.Resources.FILE_MENU_HELP + " " },
            { MainMenuTypes.Application_HideNew, Resources.Strings.Resources.FILE_MENU_APP_HIDE_APP },
            { MainMenuTypes.Application_HideOther, Resources.Strings.Resources.FILE_MENU_APP_HIDE_OTHER },
            { MainMenuTypes.Application_ShowAll, Resources.Strings.Resources.FILE_MENU_APP_SHOW_ALL },
            { MainMenuTypes.Application_Quit, Resources.Strings.Resources.FILE_MENU_APP_QUIT_APP },
            { MainMenuTypes.MainMenu_Window, Resources.Strings.Resources.FILE_MENU_WINDOW },
            { MainMenuTypes.Window_Minimize, Resources.Strings.Resources.FILE_MENU_WINDOW_MINIMIZE },
            { MainMenuTypes.Window_Zoom, Resources.Strings.Resources.FILE_MENU_WINDOW_ZOOM },
            { MainMenuTypes.MainMenu_Application, Resources.Strings.Resources.APP_APPLICATION_NAME },
        };

        /// <summary>
        /// Identifies every menu item this class handles; the value comes from
        /// MainMenuItemView.GetEnum through getEnum. Members carry implicit values in declaration
        /// order starting at zero, so inserting one renumbers every later member. Each MainMenu_
        /// member is followed by the members that share its prefix, and No_Menu closes the list.
        /// </summary>
        public enum MainMenuTypes
        {
            /// <summary>
            /// Application menu kinds. Only About and Quit are routed to commands in GetEnabled and
            /// Execute. isOsOriginalMenu treats HideNew, HideOther and ShowAll as system items, so
            /// setTarget leaves their targets alone.
            /// </summary>
            MainMenu_Application,
            Application_About,
            Application_HideNew,
            Application_HideOther,
            Application_ShowAll,
            Application_Quit,
            /// <summary>
            /// File menu kinds. The three ExportPDF members all go to ExportPDFCommand and differ
            /// only by the argument passed: none, PDFExportMode.ImageOnly or PDFExportMode.All.
            /// </summary>
            MainMenu_File,
            File_New,
            File_Open,
            File_RecentFiles,
            File_Save,
            File_SaveAs,
            File_Import,
            File_ImportFromMachine,
            File_ImportFCMFromMachine,
            File_ImportScanDataFromMachine,
            File_ExportPDF,
            File_ExportPDF_Image,
            File_ExportPDF_All,
            File_ExportFCM,
            /// <summary>
            /// Edit menu kinds. Edit_Undo, Edit_Redo, Edit_Cut, Edit_Copy, Edit_Paste and
            /// Edit_SelectAll are the only kinds GetEnabled and Execute still act on while a text
            /// view, web view or modal has focus.
            /// </summary>
            MainMenu_Edit,
            Edit_Undo,
            Edit_Redo,
            Edit_Cut,
            Edit_Copy,
            Edit_Paste,
            Edit_Duplicate,
            Edit_FillPage,
            Edit_SelectAll,
            /// <summary>
            /// Clears the selection: this kind takes the clear-selection title and runs
            /// SelectionClearCommand.
            /// </summary>
            Edit_DelsectAll,
            /// <summary>
            /// Edit_Line heads the three line-attribute kinds after it. Those three show a check
            /// mark for the selected attribute, and updateLineAttributeMenu sets that mark.
            /// </summary>
            Edit_Line,
            Edit_Line_Cut,
            Edit_Line_Draw,
            Edit_Line_Perforating,
            Edit_Resize,
            /// <summary>
            /// Edit_Flip, Edit_Align and Edit_Overlap, like Layer_Arrange, Display_ZoomTo and
            /// Display_Unit, head a group. Each is checked and run through the same command as the
            /// members after it, but with no argument.
            /// </summary>
            Edit_Flip,
            Edit_Flip_Horizontal,
            Edit_Flip_Vertical,
            Edit_Align,
            Edit_Align_Left,
            Edit_Align_Center,
            Edit_Align_Right,
            Edit_Align_Top,
            Edit_Align_Middle,
            Edit_Align_Bottom,
            /// <summary>
            /// The distribute kinds reuse the AlignmentPosition values Horizontal and Vertical, but
            /// pass them to DistributeCommand rather than AlignCommand.
            /// </summary>
            Edit_Distribute_Horizontal,
            Edit_Distribute_Vertical,
            /// <summary>
            /// Weld maps to PathfinderKind.Union in both GetEnabled and Execute. Crop alone in this
            /// group uses CropCommand, and UpdateVisibility also hides it when ShouldEnableForCrop
            /// is false.
            /// </summary>
            Edit_Overlap,
            Edit_Overlap_Weld,
            Edit_Overlap_Divide,
            Edit_Overlap_Remove,
            Edit_Overlap_Subtract,
            Edit_Overlap_Crop,
            Edit_PathFitting,
            Edit_ConvertToShape,
            Edit_Offset,
            Edit_WeedingBox,
            /// <summary>
            /// Layer menu kinds. The four Layer_Bring_ kinds carry ArrangeKind values. As their
            /// titles and ArrangeKind values show, Layer_Bring_Backward and Layer_Bring_Back send
            /// items backward and to the back despite the shared prefix.
            /// </summary>
            MainMenu_Layer,
            Layer_Duplicate,
            Layer_Delete,
            Layer_Show,
            Layer_Hide,
            Layer_Lock,
            Layer_UnlockAll,
            Layer_Group,
            Layer_Ungroup,
            Layer_Arrange,
            Layer_Bring_Front,
            Layer_Bring_Foward,
            Layer_Bring_Backward,
            Layer_Bring_Back,
            /// <summary>
            /// Display menu kinds. Each ZoomTo_ kind passes its percentage (25, 50, 100, 200 or
            /// 400) as the ZoomPercentCommand argument.
            /// </summary>
            MainMenu_Display,
            Display_ZoomIn,
            Display_ZoomOut,
            Display_ZoomMat,
            Display_ZoomSelected,
            Display_ZoomAll,
            Display_ZoomTo,
            Display_ZoomTo_25,
            Display_ZoomTo_50,
            Display_ZoomTo_100,
            Display_ZoomTo_200,
            Display_ZoomTo_400,
            /// <summary>
            /// The two unit kinds act as a radio pair: GetEnabled turns on the check mark of
            /// whichever one matches SelectedUnit and turns the other off.
            /// </summary>
            Display_Unit,
            Display_Unit_mm,
            Display_Unit_inch,
            /// <summary>
            /// These four toggles run EditAreaViewModel commands. UpdateLabelText swaps the titles
            /// of ShowRuler, HideMat and HideGrid, while SnapGrid shows a check mark instead.
            /// </summary>
            Display_ShowRuler,
            Display_HideMat,
            Display_HideGrid,
            Display_SnapGrid,
            /// <summary>
            /// Premium kinds. UpdateVisibility can hide the whole Premium menu, and each of its
            /// three items, on separate view-model flags.
            /// </summary>
            MainMenu_Premium,
            Premium_Sticker,
            Premium_ShowPrintMark,
            Premium_Tiling,
            /// <summary>
            /// Window kinds. isOsOriginalMenu treats Minimize and Zoom as system items.
            /// MainMenu_Window has no case in GetEnabled, so it reports enabled.
            /// </summary>
            MainMenu_Window,
            Window_Minimize,
            Window_Zoom,
            /// <summary>
            /// Help menu kinds. The guide and page kinds pass a HelpURLType to HelpURLCommand.
            /// Help_Proxy is the only Help kind whose visibility UpdateVisibility controls.
            /// </summary>
            MainMenu_Help,
            Help_QRG,
            Help_Premium,
            Help_Rhinestone,
            Help_Sticker,
            Help_EIT,
            Help_RollFeeder,
            Help_Perforating,
            Help_PrintToCut,
            Help_VBK,
            Help_Video,
            Help_Support,
            Help_Language,
            Help_Proxy,
            Help_Update,
            Help_AccountSetting,
            Help_UpdateAccountInfo,
            Help_LogOut,
            Help_License,
            /// <summary>
            /// Fallback kind for any menu item that is not a MainMenuItemView. It has no title
            /// entry and no command, and isOsOriginalMenu counts it as a system item, so setTarget
            /// skips it along with its whole submenu.
            /// </summary>
            No_Menu,
        };

        /// <summary>
        /// Creates an empty instance. Nothing is set up here, because the static initializer builds
        /// the title table.
        /// </summary>
        public MainMenuUtils()
        {
        }

        /// <summary>
        /// Refreshes the title of an item whose text depends on current state, copying a toggle
        /// string from the view models. Five kinds change: Layer_Ungroup and the mat, ruler, grid
        /// and print-mark toggles. These titles come from the view model, not the title table, so a
        /// later SetMainMenuLabel call puts back the table's text until this method runs again for
        /// the item.
        /// </summary>
        public static void UpdateLabelText(MainViewModel vm, NSMenuItem item)
        {
            switch (MainMenuUtils.getEnum(item))
            {
                // The ungroup title is read from CanvasViewModel, while UngroupCommand itself
                // lives on its LayerTreeViewModel.
                case MainMenuTypes.Layer_Ungroup:
                    item.Title = vm.CanvasViewModelInstance.UngroupTitle;
                    break;
                case MainMenuTypes.Display_HideMat:
                    item.Title = vm.ControlViewModelInstance.EditAreaViewModelInstance.MatVisibleToggleString;
                    break;
                case MainMenuTypes.Display_ShowRuler:
                    item.Title = vm.ControlViewModelInstance.EditAreaViewModelInstance.RulerVisibleToggleString;
                    break;
                case MainMenuTypes.Display_HideGrid:
                    item.Title = vm.ControlViewModelInstance.EditAreaViewModelInstance.GridVisibleToggleString;
                    break;
                case MainMenuTypes.Premium_ShowPrintMark:
                    item.Title = vm.ControlViewModelInstance.EditAreaViewModelInstance.PrintMarkVisibleToggleString;
                    break;
                // Snap-to-grid, the Premium menu and Sticker keep the title that setLabel gave
                // them. Listing them here has no effect beyond reaching default.
                case MainMenuTypes.Display_SnapGrid:
                case MainMenuTypes.MainMenu_Premium:
                case MainMenuTypes.Premium_Sticker:
                default:
                    break;
            }
        }

        /// <summary>
        /// Looks up the localized title for a kind. TryGetValue avoids an exception for kinds with
        /// no entry. No_Menu yields an empty string, so setLabel blanks the title of each item it
        /// visits that is not a MainMenuItemView.
        /// </summary>
        private static string getLabelText(MainMenuTypes type)
        {
            string label;
            if (title_labels.TryGetValue(type, out label))
            {
                return label;
            }
            return "";
        }

        /// <summary>
        /// Shows or hides one item based on feature flags. The `flag ? false : true` form is plain
        /// negation, so an item is hidden exactly when its flag is false. Kinds without a case keep
        /// the Hidden value they already had; this method never changes them, so it cannot un-hide
        /// them either.
        /// </summary>
        private static void UpdateVisibility(MainViewModel vm, NSMenuItem item)
        {
            switch (MainMenuUtils.getEnum(item))
            {
                case MainMenuTypes.Edit_Line_Perforating:
                    // In this class the line-attribute enablement in updateLineAttributeMenu
                    // ignores ActivatedPerforating, so hiding is the only effect this flag has on
                    // the Perforating item here.
                    item.Hidden = vm.ActivatedPerforating ? false : true;
                    break;
                case MainMenuTypes.Edit_Overlap_Crop:
                    // Crop depends on an EditViewModel property, not on a MainViewModel activation
                    // flag like its neighbours.
                    item.Hidden = vm.ControlViewModelInstance.EditViewModelInstance.ShouldEnableForCrop ? false : true;
                    break;
                case MainMenuTypes.Edit_WeedingBox:
                    item.Hidden = vm.ActivatedWeedingBox ? false : true;
                    break;
                case MainMenuTypes.File_ExportPDF:
                    // Only File_ExportPDF is tied to ActivatedExportPDF. The ExportPDF_Image and
                    // ExportPDF_All kinds have no case here and keep their Hidden value.
                    item.Hidden = vm.ActivatedExportPDF ? false : true;
                    break;
                // Hiding the top-level Premium item hides its whole menu. setHidden still visits
                // and updates the three Premium items under it, so their own flags apply once the
                // menu is shown again.
                case MainMenuTypes.MainMenu_Premium:
                    item.Hidden = vm.ActivatedPremiumMenu ? false : true;
                    break;
                case MainMenuTypes.Premium_Sticker:
                    item.Hidden = vm.ActivatedSticker ? false : true;
                    break;
                case MainMenuTypes.Premium_ShowPrintMark:
                    item.Hidden = vm.ActivatedPrintToCut ? false : true;
                    break;
                case MainMenuTypes.Premium_Tiling:
                    item.Hidden = vm.ActivatedTiling ? false : true;
                    break;
                case MainMenuTypes.Help_Proxy:
                    // Unlike the other cases, this reads a static flag on AppDelegate rather than
                    // the view model, and uses it as is: ProxyDisabled true means hidden.
                    item.Hidden = AppDelegate.ProxyDisabled;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Decides whether an item is enabled. After the key-behaviour gate, one of two tables
        /// applies. The first is a small edit-only table, used when a text view or web view is the
        /// responder or isModal is set. The second is a per-kind table that asks a command's
        /// CanExecute, mostly with the argument Execute passes. For the unit, snap-grid and
        /// line-attribute kinds it also writes item.State, so each call refreshes check marks as
        /// well. Kinds without a case report enabled.
        /// </summary>
        public static bool GetEnabled(MainViewModel vm, NSMenuItem item, NSResponder responder, bool isModal = false)
        {
            // This gate runs before the branch test, so when vm.CanKeyBehaviorAction returns false
            // every item is disabled, text-field edit items included. A null vm skips the gate
            // instead of disabling anything.
            if (vm != null && !vm.CanKeyBehaviorAction()) return false;

            var type = MainMenuUtils.getEnum(item);
            // In this branch no view-model command is consulted: the result depends only on the
            // kind and on isSecure.
            if ((responder is NSTextView || responder is WebKit.WKWebView) || isModal)
            {
                // Walks two steps up the responder chain from the responder and tests for
                // NSSecureTextField. The null-conditional operators give false when responder or
                // an intermediate responder is null; responder can be null when isModal alone
                // selected this branch.
                bool isSecure = responder?.NextResponder?.NextResponder is NSSecureTextField;
                switch (type)
                {
                    // Paste and select-all stay enabled even when the secure-field test matched.
                    case MainMenuTypes.Edit_Paste:
                    case MainMenuTypes.Edit_SelectAll:
                        return true;
                    // Undo, redo, cut and copy are disabled only when the secure-field test
                    // matched. Every other kind, including every canvas command, is disabled in
                    // this branch.
                    case MainMenuTypes.Edit_Undo:
                    case MainMenuTypes.Edit_Redo:
                    case MainMenuTypes.Edit_Cut:
                    case MainMenuTypes.Edit_Copy:
                        return !isSecure;
                    default:
                        return false;
                }
            }
            // Non-text path. Most cases return the CanExecute of the same command the matching
            // Execute case runs, with the same argument, so a change to one switch usually needs
            // the same change in the other. vm is dereferenced from here on.
            switch (type)
            {
                case MainMenuTypes.Application_Quit:
                    return vm.QuitCommand.CanExecute();
                case MainMenuTypes.File_New:
                    return vm.NewCommand.CanExecute();
                case MainMenuTypes.File_Open:
                    return vm.OpenFileCommand.CanExecute();
                case MainMenuTypes.File_Save:
                    return vm.SaveCommand.CanExecute();
                case MainMenuTypes.File_SaveAs:
                    return vm.SaveAsCommand.CanExecute();
                case MainMenuTypes.File_Import:
                    return vm.ImportCommand.CanExecute();
                // Two import kinds have their own commands. File_ImportFromMachine and
                // File_RecentFiles have no case and fall to the enabled default.
                case MainMenuTypes.File_ImportFCMFromMachine:
                    return vm.ImportFcmFromMachineCommand.CanExecute();
                case MainMenuTypes.File_ImportScanDataFromMachine:
                    return vm.ImportScanDataFromMachineCommand.CanExecute();
                // The three PDF kinds query one command: no argument for File_ExportPDF, then
                // PDFExportMode.ImageOnly and PDFExportMode.All.
                case MainMenuTypes.File_ExportPDF:
                    return vm.ExportPDFCommand.CanExecute();
                case MainMenuTypes.File_ExportPDF_Image:
                    return vm.ExportPDFCommand.CanExecute(PDFExportMode.ImageOnly);
                case MainMenuTypes.File_ExportPDF_All:
                    return vm.ExportPDFCommand.CanExecute(PDFExportMode.All);
                // File_ExportFCM goes to the general ExportCommand, and its title is the
                // export-transfer string.
                case MainMenuTypes.File_ExportFCM:
                    return vm.ExportCommand.CanExecute();
                // Undo and Redo live on CanvasViewModel itself, while the clipboard and selection
                // commands that follow live on its LayerTreeViewModel.
                case MainMenuTypes.Edit_Undo:
                    return vm.CanvasViewModelInstance.UndoCommand.CanExecute();
                case MainMenuTypes.Edit_Redo:
                    return vm.CanvasViewModelInstance.RedoCommand.CanExecute();
                case MainMenuTypes.Edit_Cut:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.CutCommand.CanExecute();
                case MainMenuTypes.Edit_Copy:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.CopyCommand.CanExecute();
                case MainMenuTypes.Edit_Paste:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.PasteCommand.CanExecute();
                // Edit_Duplicate and Layer_Duplicate query the same DuplicateCommand, so the two
                // items are enabled or disabled together.
                case MainMenuTypes.Edit_Duplicate:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.DuplicateCommand.CanExecute();
                case MainMenuTypes.Edit_FillPage:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.FillPageCommand.CanExecute();
                case MainMenuTypes.Edit_SelectAll:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.SelectAllCommand.CanExecute();
                case MainMenuTypes.Edit_DelsectAll:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.SelectionClearCommand.CanExecute();
                // Edit_Line asks SetLineAttributeCommand with no argument and sets no check mark,
                // unlike the three kinds below it.
                case MainMenuTypes.Edit_Line:
                    return vm.PropertyViewModelInstance.SetLineAttributeCommand.CanExecute();
                // The three line-attribute kinds go through updateLineAttributeMenu. It returns
                // the shared SetLineAttributeCommand's CanExecute and also sets this item's check
                // mark.
                case MainMenuTypes.Edit_Line_Cut:
                case MainMenuTypes.Edit_Line_Draw:
                case MainMenuTypes.Edit_Line_Perforating:
                    return MainMenuUtils.updateLineAttributeMenu(vm, item, type);
                // Resize, Offset and WeedingBox query the commands on EditViewModel that open
                // their dialogs.
                case MainMenuTypes.Edit_Resize:
                    return vm.ControlViewModelInstance.EditViewModelInstance.ShowStretchPercentDialogCommand.CanExecute();
                case MainMenuTypes.Edit_Flip:
                    return vm.ControlViewModelInstance.EditViewModelInstance.FlipCommand.CanExecute();
                // Each flip, align and distribute kind passes the same enum value its Execute case
                // passes, so CanExecute can answer differently per direction or position.
                case MainMenuTypes.Edit_Flip_Horizontal:
                    return vm.ControlViewModelInstance.EditViewModelInstance.FlipCommand.CanExecute(RenveLor.Core.ViewModels.FlipDirection.Horizontal);
                case MainMenuTypes.Edit_Flip_Vertical:
                    return vm.ControlViewModelInstance.EditViewModelInstance.FlipCommand.CanExecute(RenveLor.Core.ViewModels.FlipDirection.Vertical);
                case MainMenuTypes.Edit_Align:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute();
                case MainMenuTypes.Edit_Align_Left:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Left);
                case MainMenuTypes.Edit_Align_Center:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Centering);
                case MainMenuTypes.Edit_Align_Right:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Right);
                case MainMenuTypes.Edit_Align_Top:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Top);
                case MainMenuTypes.Edit_Align_Middle:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Middle);
                case MainMenuTypes.Edit_Align_Bottom:
                    return vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Bottom);
                case MainMenuTypes.Edit_Distribute_Horizontal:
                    return vm.ControlViewModelInstance.EditViewModelInstance.DistributeCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Horizontal);
                case MainMenuTypes.Edit_Distribute_Vertical:
                    return vm.ControlViewModelInstance.EditViewModelInstance.DistributeCommand.CanExecute(RenveLor.Core.Services.AlignmentPosition.Vertical);
                // Pathfinder kinds: Weld passes PathfinderKind.Union and Subtract passes
                // PathfinderKind.Substract. Crop uses its own CropCommand.
                case MainMenuTypes.Edit_Overlap:
                    return vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.CanExecute();
                case MainMenuTypes.Edit_Overlap_Weld:
                    return vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.CanExecute(RenveLor.Core.ViewModels.PathfinderKind.Union);
                case MainMenuTypes.Edit_Overlap_Divide:
                    return vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.CanExecute(RenveLor.Core.ViewModels.PathfinderKind.Divide);
                case MainMenuTypes.Edit_Overlap_Remove:
                    return vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.CanExecute(RenveLor.Core.ViewModels.PathfinderKind.Remove);
                case MainMenuTypes.Edit_Overlap_Subtract:
                    return vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.CanExecute(RenveLor.Core.ViewModels.PathfinderKind.Substract);
                case MainMenuTypes.Edit_Overlap_Crop:
                    return vm.ControlViewModelInstance.EditViewModelInstance.CropCommand.CanExecute();
                case MainMenuTypes.Edit_PathFitting:
                    return vm.ControlViewModelInstance.EditViewModelInstance.PathFittingCommand.CanExecute();
                case MainMenuTypes.Edit_ConvertToShape:
                    return vm.ControlViewModelInstance.EditViewModelInstance.ConvertToShapeCommand.CanExecute();
                case MainMenuTypes.Edit_Offset:
                    return vm.ControlViewModelInstance.EditViewModelInstance.ShowOffsetDialogCommand.CanExecute();
                case MainMenuTypes.Edit_WeedingBox:
                    return vm.ControlViewModelInstance.EditViewModelInstance.ShowWeedingBoxDialogCommand.CanExecute();
                case MainMenuTypes.Layer_Duplicate:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.DuplicateCommand.CanExecute();
                case MainMenuTypes.Layer_Delete:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.DeleteCommand.CanExecute();
                case MainMenuTypes.Layer_Show:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.ShowSelectedLayerCommand.CanExecute();
                case MainMenuTypes.Layer_Hide:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.HideSelectedLayerCommand.CanExecute();
                case MainMenuTypes.Layer_Lock:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.LockSelectedLayerCommand.CanExecute();
                case MainMenuTypes.Layer_UnlockAll:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.UnlockAllLayerCommand.CanExecute();
                case MainMenuTypes.Layer_Group:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.GroupCommand.CanExecute();
                case MainMenuTypes.Layer_Ungroup:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.UngroupCommand.CanExecute();
                // Enablement for the arrange kinds comes from ArrangeCommand with an ArrangeKind
                // argument. Execute runs a separate command per kind, such as
                // ArrangeBringToFrontCommand, with the same argument.
                case MainMenuTypes.Layer_Arrange:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeCommand.CanExecute();
                case MainMenuTypes.Layer_Bring_Front:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeCommand.CanExecute(LayerTreeViewModel.ArrangeKind.BringToFront);
                case MainMenuTypes.Layer_Bring_Foward:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeCommand.CanExecute(LayerTreeViewModel.ArrangeKind.BringFoward);
                case MainMenuTypes.Layer_Bring_Backward:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeCommand.CanExecute(LayerTreeViewModel.ArrangeKind.Backward);
                case MainMenuTypes.Layer_Bring_Back:
                    return vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeCommand.CanExecute(LayerTreeViewModel.ArrangeKind.Back);
                // Zoom kinds query ToolBarViewModel commands; the ZoomTo_ kinds pass their
                // percentage as an int.
                case MainMenuTypes.Display_ZoomIn:
                    return vm.ToolBarViewModelInstance.ZoomInCommand.CanExecute();
                case MainMenuTypes.Display_ZoomOut:
                    return vm.ToolBarViewModelInstance.ZoomOutCommand.CanExecute();
                case MainMenuTypes.Display_ZoomMat:
                    return vm.ToolBarViewModelInstance.FitToScreenCommand.CanExecute();
                case MainMenuTypes.Display_ZoomSelected:
                    return vm.ToolBarViewModelInstance.FitToSelectionCommand.CanExecute();
                case MainMenuTypes.Display_ZoomAll:
                    return vm.ToolBarViewModelInstance.FitToAllContentCommand.CanExecute();
                case MainMenuTypes.Display_ZoomTo:
                    return vm.ToolBarViewModelInstance.ZoomPercentCommand.CanExecute();
                case MainMenuTypes.Display_ZoomTo_25:
                    return vm.ToolBarViewModelInstance.ZoomPercentCommand.CanExecute(25);
                case MainMenuTypes.Display_ZoomTo_50:
                    return vm.ToolBarViewModelInstance.ZoomPercentCommand.CanExecute(50);
                case MainMenuTypes.Display_ZoomTo_100:
                    return vm.ToolBarViewModelInstance.ZoomPercentCommand.CanExecute(100);
                case MainMenuTypes.Display_ZoomTo_200:
                    return vm.ToolBarViewModelInstance.ZoomPercentCommand.CanExecute(200);
                case MainMenuTypes.Display_ZoomTo_400:
                    return vm.ToolBarViewModelInstance.ZoomPercentCommand.CanExecute(400);
                // Display_Unit sets no check mark, only the two unit kinds below do.
                case MainMenuTypes.Display_Unit:
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeUnitCommand.CanExecute();
                // Sets the radio check mark before returning: On when SelectedUnit.ModelValue is
                // Millimeter. For example, with inches selected this item turns Off and the inch
                // case below turns On. The return value is CanExecute with the Millimeter
                // argument, independent of the mark.
                case MainMenuTypes.Display_Unit_mm:
                    item.State = vm.ControlViewModelInstance.EditAreaViewModelInstance.SelectedUnit.ModelValue == UnitConverter.Unit.Millimeter ? NSCellStateValue.On : NSCellStateValue.Off;
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeUnitCommand.CanExecute(UnitConverter.Unit.Millimeter);
                case MainMenuTypes.Display_Unit_inch:
                    item.State = vm.ControlViewModelInstance.EditAreaViewModelInstance.SelectedUnit.ModelValue == UnitConverter.Unit.Inch ? NSCellStateValue.On : NSCellStateValue.Off;
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeUnitCommand.CanExecute(UnitConverter.Unit.Inch);
                // The ruler, mat and grid toggles only report enablement here; UpdateLabelText
                // supplies their changing titles.
                case MainMenuTypes.Display_ShowRuler:
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeRulerVisibleCommand.CanExecute();
                case MainMenuTypes.Display_HideMat:
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeMatImageVisibleCommand.CanExecute();
                case MainMenuTypes.Display_HideGrid:
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridVisibleCommand.CanExecute();
                // The check mark shows GridSnapEnable. Execute later reads this same item.State to
                // choose its analytics label, so the mark needs to be current before the item
                // runs.
                case MainMenuTypes.Display_SnapGrid:
                    item.State = vm.ControlViewModelInstance.EditAreaViewModelInstance.GridSnapEnable ? NSCellStateValue.On : NSCellStateValue.Off;
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridSnapCommand.CanExecute();
                // The Premium kinds check commands on MainViewModel directly, except
                // ShowPrintMark, whose command belongs to EditAreaViewModel.
                case MainMenuTypes.Premium_Sticker:
                    return vm.StickerCommand.CanExecute();
                case MainMenuTypes.Premium_ShowPrintMark:
                    return vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangePrintMarkVisibleCommand.CanExecute();
                case MainMenuTypes.Premium_Tiling:
                    return vm.TilingCommand.CanExecute();
                // The help guide kinds share HelpURLCommand and differ only by HelpURLType.
                // Help_Video passes HelpURLType.Help and Help_Support passes NBAndroidAppSupport.
                case MainMenuTypes.Help_QRG:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide);
                case MainMenuTypes.Help_Rhinestone:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_Rhinestone);
                case MainMenuTypes.Help_Sticker:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_Sticker);
                case MainMenuTypes.Help_EIT:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_EIT);
                case MainMenuTypes.Help_RollFeeder:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_RollFeeder);
                case MainMenuTypes.Help_Perforating:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_Perforating);
                case MainMenuTypes.Help_PrintToCut:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_PrintToCut);
                case MainMenuTypes.Help_VBK:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.QuickRefGuide_VBK);
                case MainMenuTypes.Help_Video:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.Help);
                case MainMenuTypes.Help_Support:
                    return vm.HelpURLCommand.CanExecute(HelpURLType.NBAndroidAppSupport);
                // The language, proxy, update, account, sign-out and license kinds each have their
                // own command on MainViewModel.
                case MainMenuTypes.Help_Language:
                    return vm.LanguageSettingCommand.CanExecute();
                case MainMenuTypes.Help_Proxy:
                    return vm.ProxyCommand.CanExecute();
                case MainMenuTypes.Help_Update:
                    return vm.AppUpdateCommand.CanExecute();
                case MainMenuTypes.Help_AccountSetting:
                    return vm.AccountCommand.CanExecute();
                case MainMenuTypes.Help_UpdateAccountInfo:
                    return vm.UpdateAccountInfoCommand.CanExecute();
                case MainMenuTypes.Help_LogOut:
                    return vm.SignOutCommand.CanExecute();
                case MainMenuTypes.Help_License:
                    return vm.LicenseCommand.CanExecute();
                case MainMenuTypes.Application_About:
                    return vm.AboutCommand.CanExecute();


                // Kinds with no case are reported enabled. These include the top-level menu kinds,
                // No_Menu, and the system Hide, Hide Others, Show All, Minimize and Zoom items.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Computes both the enabled flag and the check mark for a line-attribute item. The kind
        /// picks a CutDrawType: Cut gives CutLine, Draw gives DrawLine and Perforating gives
        /// Perforating. The mark is On only when the command can run and the selected attribute's
        /// ModelValue equals that type. For example, with DrawLine selected and the command
        /// runnable, Edit_Line_Draw is On while Cut and Perforating are Off; with nothing selected
        /// all three are Off.
        /// </summary>
        private static bool updateLineAttributeMenu(MainViewModel vm, NSMenuItem item, MainMenuTypes menuType)
        {
            bool canExecute = vm.PropertyViewModelInstance.SetLineAttributeCommand.CanExecute();
            // CutLine is only a starting value: the switch replaces it for each of the three kinds
            // GetEnabled passes in, and any other kind would keep it.
            LineProperty.CutDrawType type = LineProperty.CutDrawType.CutLine;
            switch (menuType)
            {
                case MainMenuTypes.Edit_Line_Cut:
                    type = LineProperty.CutDrawType.CutLine;
                    break;
                case MainMenuTypes.Edit_Line_Draw:
                    type = LineProperty.CutDrawType.DrawLine;
                    break;
                case MainMenuTypes.Edit_Line_Perforating:
                    type = LineProperty.CutDrawType.Perforating;
                    break;
                default:
                    break;
            }

            // The || short-circuits, so SelectedLineAttribute is checked for null before its
            // ModelValue is read. An empty selection therefore gives Off rather than an exception.
            if (!canExecute || vm.PropertyViewModelInstance.SelectedLineAttribute == null)
            {
                item.State = NSCellStateValue.Off;
            }
            else
            {
                item.State = vm.PropertyViewModelInstance.SelectedLineAttribute.ModelValue == type ? NSCellStateValue.On : NSCellStateValue.Off;
            }
            // Returns the command's CanExecute unchanged by the check-mark logic. A disabled item
            // is always unchecked, but an enabled one may be either.
            return canExecute;
        }

        /// <summary>
        /// Runs the action for one item, with the same branch rule as GetEnabled. With a text view
        /// or web view responder, or isModal set, only the six standard edit actions are forwarded
        /// as AppKit selectors, and then the method returns. Otherwise the analytics service is
        /// resolved and the kind goes to its view-model command, with an event tracked first in
        /// many cases. This method does not call CanExecute itself.
        /// </summary>
        public static void Execute(MainViewModel vm, NSMenuItem item, NSResponder responder, bool isModal = false)
        {
            // The kind lookup and branch test are the same as in GetEnabled, so an item enabled in
            // GetEnabled's text branch reaches its matching selector here.
            var type = MainMenuUtils.getEnum(item);
            if ((responder is NSTextView || responder is WebKit.WKWebView) || isModal)
            {
                switch (type)
                {
                    case MainMenuTypes.Edit_Cut:
                        // SendAction with a null target lets AppKit search for a receiver,
                        // starting at the key window's first responder, and passes responder as
                        // the sender. The selectors are the standard AppKit edit action names.
                        NSApplication.SharedApplication.SendAction(new Selector("cut:"), null, responder);
                        break;
                    case MainMenuTypes.Edit_Copy:
                        NSApplication.SharedApplication.SendAction(new Selector("copy:"), null, responder);
                        break;
                    case MainMenuTypes.Edit_Paste:
                        NSApplication.SharedApplication.SendAction(new Selector("paste:"), null, responder);
                        break;
                    case MainMenuTypes.Edit_SelectAll:
                        NSApplication.SharedApplication.SendAction(new Selector("selectAll:"), null, responder);
                        break;
                    case MainMenuTypes.Edit_Redo:
                        NSApplication.SharedApplication.SendAction(new Selector("redo:"), null, responder);
                        break;
                    case MainMenuTypes.Edit_Undo:
                        NSApplication.SharedApplication.SendAction(new Selector("undo:"), null, responder);
                        break;
                    default:
                        break;
                }
                // Returning here keeps edit shortcuts used in a text view, web view or modal from
                // also reaching the canvas commands, and from sending analytics events.
                return;
            }
            // Resolved from the container once per call, before the switch, so the lookup happens
            // even for kinds that record no event.
            var gaService = Core.CDI.Resolve<IGoogleAnalyticsService>();
            // Only Edit, Layer and Display kinds record analytics events here. File, Premium, Help
            // and application kinds, and the ruler, mat, grid and print-mark toggles, run their
            // commands without one.
            switch (type)
            {
                case MainMenuTypes.Application_Quit:
                    vm.QuitCommand.Execute();
                    break;
                case MainMenuTypes.File_New:
                    vm.NewCommand.Execute();
                    break;
                case MainMenuTypes.File_Open:
                    vm.OpenFileCommand.Execute();
                    break;
                case MainMenuTypes.File_Save:
                    vm.SaveCommand.Execute();
                    break;
                case MainMenuTypes.File_SaveAs:
                    vm.SaveAsCommand.Execute();
                    break;
                case MainMenuTypes.File_Import:
                    vm.ImportCommand.Execute();
                    break;
                case MainMenuTypes.File_ImportFCMFromMachine:
                    vm.ImportFcmFromMachineCommand.Execute();
                    break;
                case MainMenuTypes.File_ImportScanDataFromMachine:
                    vm.ImportScanDataFromMachineCommand.Execute();
                    break;
                case MainMenuTypes.File_ExportPDF:
                    vm.ExportPDFCommand.Execute();
                    break;
                case MainMenuTypes.File_ExportPDF_Image:
                    vm.ExportPDFCommand.Execute(PDFExportMode.ImageOnly);
                    break;
                case MainMenuTypes.File_ExportPDF_All:
                    vm.ExportPDFCommand.Execute(PDFExportMode.All);
                    break;
                case MainMenuTypes.File_ExportFCM:
                    vm.ExportCommand.Execute();
                    break;
                // Each tracked kind logs an event under the main category with the value 1 before
                // its command runs, so the event is recorded however the command then turns out.
                // The label is empty for single-action kinds and names the variant, such as left
                // or vertical, for grouped kinds.
                case MainMenuTypes.Edit_Undo:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Undo, "", 1);
                    vm.CanvasViewModelInstance.UndoCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Redo:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Redo, "", 1);
                    vm.CanvasViewModelInstance.RedoCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Cut:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Cut, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.CutCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Copy:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Copy, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.CopyCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Paste:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Paste, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.PasteCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Duplicate:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Duplicate, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.DuplicateCommand.Execute();
                    break;
                // Fill page runs without an analytics event, unlike the clipboard and selection
                // kinds around it.
                case MainMenuTypes.Edit_FillPage:
                    vm.CanvasViewModelInstance.LayerTreeViewModel.FillPageCommand.Execute();
                    break;
                case MainMenuTypes.Edit_SelectAll:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_SelectAll, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.SelectAllCommand.Execute();
                    break;
                case MainMenuTypes.Edit_DelsectAll:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ClearSelection, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.SelectionClearCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Line:
                    // Edit_Line runs the command with no argument, while the three kinds after it
                    // pass their CutDrawType.
                    vm.PropertyViewModelInstance.SetLineAttributeCommand.Execute();
                    break;
                // Each line-attribute kind passes the same CutDrawType that
                // updateLineAttributeMenu compares against for its check mark.
                case MainMenuTypes.Edit_Line_Cut:
                    vm.PropertyViewModelInstance.SetLineAttributeCommand.Execute(LineProperty.CutDrawType.CutLine);
                    break;
                case MainMenuTypes.Edit_Line_Draw:
                    vm.PropertyViewModelInstance.SetLineAttributeCommand.Execute(LineProperty.CutDrawType.DrawLine);
                    break;
                case MainMenuTypes.Edit_Line_Perforating:
                    vm.PropertyViewModelInstance.SetLineAttributeCommand.Execute(LineProperty.CutDrawType.Perforating);
                    break;
                case MainMenuTypes.Edit_Resize:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Resize, "", 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.ShowStretchPercentDialogCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Flip:
                    vm.ControlViewModelInstance.EditViewModelInstance.FlipCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Flip_Horizontal:
                    // Both flip directions log the Flip action once, with a Horizontal or Vertical
                    // label to tell them apart.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Flip, GoogleAnalyticsConsts.GALabel_Horizontal, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.FlipCommand.Execute(RenveLor.Core.ViewModels.FlipDirection.Horizontal);
                    break;
                case MainMenuTypes.Edit_Flip_Vertical:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Flip, GoogleAnalyticsConsts.GALabel_Vertical, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.FlipCommand.Execute(RenveLor.Core.ViewModels.FlipDirection.Vertical);
                    break;
                case MainMenuTypes.Edit_Align:
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Align_Left:
                    // The six align kinds share the Align action and differ by label;
                    // Edit_Align_Center logs the Center label and passes
                    // AlignmentPosition.Centering.
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Left, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Left);
                    break;
                case MainMenuTypes.Edit_Align_Center:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Center, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Centering);
                    break;
                case MainMenuTypes.Edit_Align_Right:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Right, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Right);
                    break;
                case MainMenuTypes.Edit_Align_Top:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Top, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Top);
                    break;
                case MainMenuTypes.Edit_Align_Middle:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Middle, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Middle);
                    break;
                case MainMenuTypes.Edit_Align_Bottom:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Bottom, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.AlignCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Bottom);
                    break;
                case MainMenuTypes.Edit_Distribute_Horizontal:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Distribute_Objects, GoogleAnalyticsConsts.GALabel_Distribute_Horizontal, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.DistributeCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Horizontal);
                    break;
                case MainMenuTypes.Edit_Distribute_Vertical:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Distribute_Objects, GoogleAnalyticsConsts.GALabel_Distribute_Vertical, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.DistributeCommand.Execute(RenveLor.Core.Services.AlignmentPosition.Vertical);
                    break;
                case MainMenuTypes.Edit_Overlap:
                    vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute();
                    break;
                // Weld is logged with the Weld label and runs PathfinderKind.Union; the other
                // overlap kinds pair their label with the matching PathfinderKind.
                case MainMenuTypes.Edit_Overlap_Weld:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_Weld, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(RenveLor.Core.ViewModels.PathfinderKind.Union);
                    break;
                case MainMenuTypes.Edit_Overlap_Divide:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_Divide, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(RenveLor.Core.ViewModels.PathfinderKind.Divide);
                    break;
                case MainMenuTypes.Edit_Overlap_Remove:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_RemoveOverlapped, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(RenveLor.Core.ViewModels.PathfinderKind.Remove);
                    break;
                case MainMenuTypes.Edit_Overlap_Subtract:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_Subtract, 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(RenveLor.Core.ViewModels.PathfinderKind.Substract);
                    break;
                // Crop runs CropCommand with no analytics event, unlike the pathfinder kinds
                // before it.
                case MainMenuTypes.Edit_Overlap_Crop:
                    vm.ControlViewModelInstance.EditViewModelInstance.CropCommand.Execute();
                    break;
                case MainMenuTypes.Edit_PathFitting:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FitText, "", 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.PathFittingCommand.Execute();
                    break;
                case MainMenuTypes.Edit_ConvertToShape:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ConvertToPath, "", 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.ConvertToShapeCommand.Execute();
                    break;
                case MainMenuTypes.Edit_Offset:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OffsetLine, "", 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.ShowOffsetDialogCommand.Execute();
                    break;
                case MainMenuTypes.Edit_WeedingBox:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_WeedingBox, "", 1);
                    vm.ControlViewModelInstance.EditViewModelInstance.ShowWeedingBoxDialogCommand.Execute();
                    break;
                // Layer_Duplicate logs the same action with the same empty label as Edit_Duplicate
                // and runs the same command, so analytics cannot tell the two menu paths apart.
                case MainMenuTypes.Layer_Duplicate:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Duplicate, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.DuplicateCommand.Execute();
                    break;
                case MainMenuTypes.Layer_Delete:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Delete, "", 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.DeleteCommand.Execute();
                    break;
                case MainMenuTypes.Layer_Show:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Eye, GoogleAnalyticsConsts.GALabel_Show, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.ShowSelectedLayerCommand.Execute();
                    break;
                case MainMenuTypes.Layer_Hide:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Eye, GoogleAnalyticsConsts.GALabel_Hide, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.HideSelectedLayerCommand.Execute();
                    break;
                // Lock and UnlockAll share the Lock action and differ only by label; Show and Hide
                // likewise share the Eye action.
                case MainMenuTypes.Layer_Lock:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Lock, GoogleAnalyticsConsts.GALabel_Lock, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.LockSelectedLayerCommand.Execute();
                    break;
                case MainMenuTypes.Layer_UnlockAll:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Lock, GoogleAnalyticsConsts.GALabel_Unlock, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.UnlockAllLayerCommand.Execute();
                    break;
                case MainMenuTypes.Layer_Group:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Group_Ungroup, GoogleAnalyticsConsts.GALabel_Group, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.GroupCommand.Execute();
                    break;
                case MainMenuTypes.Layer_Ungroup:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Group_Ungroup, GoogleAnalyticsConsts.GALabel_Ungroup, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.UngroupCommand.Execute();
                    break;
                case MainMenuTypes.Layer_Arrange:
                    vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeCommand.Execute();
                    break;
                // Each arrange kind runs its own Arrange...Command while still passing its
                // ArrangeKind value; GetEnabled takes enablement for these from ArrangeCommand.
                case MainMenuTypes.Layer_Bring_Front:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Arrange, GoogleAnalyticsConsts.GALabel_BringToFront, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeBringToFrontCommand.Execute(LayerTreeViewModel.ArrangeKind.BringToFront);
                    break;
                case MainMenuTypes.Layer_Bring_Foward:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Arrange, GoogleAnalyticsConsts.GALabel_BringForward, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeBringForwardCommand.Execute(LayerTreeViewModel.ArrangeKind.BringFoward);
                    break;
                case MainMenuTypes.Layer_Bring_Backward:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Arrange, GoogleAnalyticsConsts.GALabel_SendBackward, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeSendBackwardCommand.Execute(LayerTreeViewModel.ArrangeKind.Backward);
                    break;
                case MainMenuTypes.Layer_Bring_Back:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Arrange, GoogleAnalyticsConsts.GALabel_SendToBack, 1);
                    vm.CanvasViewModelInstance.LayerTreeViewModel.ArrangeSendToBackCommand.Execute(LayerTreeViewModel.ArrangeKind.Back);
                    break;
                case MainMenuTypes.Display_ZoomIn:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomIn, "", 1);
                    vm.ToolBarViewModelInstance.ZoomInCommand.Execute();
                    break;
                case MainMenuTypes.Display_ZoomOut:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomOut, "", 1);
                    vm.ToolBarViewModelInstance.ZoomOutCommand.Execute();
                    break;
                case MainMenuTypes.Display_ZoomMat:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomFit, "", 1);
                    vm.ToolBarViewModelInstance.FitToScreenCommand.Execute();
                    break;
                case MainMenuTypes.Display_ZoomSelected:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomFitSelection, "", 1);
                    vm.ToolBarViewModelInstance.FitToSelectionCommand.Execute();
                    break;
                case MainMenuTypes.Display_ZoomAll:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomFitAll, "", 1);
                    vm.ToolBarViewModelInstance.FitToAllContentCommand.Execute();
                    break;
                case MainMenuTypes.Display_ZoomTo:
                    vm.ToolBarViewModelInstance.ZoomPercentCommand.Execute();
                    break;
                // Each fixed-percentage kind logs its own action and passes its int percentage,
                // the same value GetEnabled passes to CanExecute.
                case MainMenuTypes.Display_ZoomTo_25:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom25Percent, "", 1);
                    vm.ToolBarViewModelInstance.ZoomPercentCommand.Execute(25);
                    break;
                case MainMenuTypes.Display_ZoomTo_50:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom50Percent, "", 1);
                    vm.ToolBarViewModelInstance.ZoomPercentCommand.Execute(50);
                    break;
                case MainMenuTypes.Display_ZoomTo_100:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom100Percent, "", 1);
                    vm.ToolBarViewModelInstance.ZoomPercentCommand.Execute(100);
                    break;
                case MainMenuTypes.Display_ZoomTo_200:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom200Percent, "", 1);
                    vm.ToolBarViewModelInstance.ZoomPercentCommand.Execute(200);
                    break;
                case MainMenuTypes.Display_ZoomTo_400:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Zoom400Percent, "", 1);
                    vm.ToolBarViewModelInstance.ZoomPercentCommand.Execute(400);
                    break;
                case MainMenuTypes.Display_Unit:
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeUnitCommand.Execute();
                    break;
                // A unit change logs the chosen unit as the label. In this class the check marks
                // are set only by GetEnabled, so they move the next time it compares SelectedUnit.
                case MainMenuTypes.Display_Unit_mm:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Unit, GoogleAnalyticsConsts.GALabel_mm, 1);
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeUnitCommand.Execute(UnitConverter.Unit.Millimeter);
                    break;
                case MainMenuTypes.Display_Unit_inch:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Unit, GoogleAnalyticsConsts.GALabel_inch, 1);
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeUnitCommand.Execute(UnitConverter.Unit.Inch);
                    break;
                case MainMenuTypes.Display_ShowRuler:
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeRulerVisibleCommand.Execute();
                    break;
                case MainMenuTypes.Display_HideMat:
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeMatImageVisibleCommand.Execute();
                    break;
                case MainMenuTypes.Display_HideGrid:
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridVisibleCommand.Execute();
                    break;
                // The label records the state being switched to: item.State still holds the mark
                // GetEnabled last set, so On logs OFF and Off logs ON. For example, with snapping
                // enabled the mark is On, so picking the item logs GALabel_OFF and then
                // ChangeGridSnapCommand runs.
                case MainMenuTypes.Display_SnapGrid:
                    gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_SnapToGrid, item.State == NSCellStateValue.On ? GoogleAnalyticsConsts.GALabel_OFF : GoogleAnalyticsConsts.GALabel_ON, 1);
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridSnapCommand.Execute();
                    break;
                case MainMenuTypes.Premium_Sticker:
                    vm.StickerCommand.Execute();
                    break;
                case MainMenuTypes.Premium_ShowPrintMark:
                    vm.ControlViewModelInstance.EditAreaViewModelInstance.ChangePrintMarkVisibleCommand.Execute();
                    break;
                case MainMenuTypes.Premium_Tiling:
                    vm.TilingCommand.Execute();
                    break;
                // The help guide kinds go through HelpURLCommand with the fully qualified
                // HelpURLType, the same values GetEnabled checks.
                case MainMenuTypes.Help_QRG:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide);
                    break;
                case MainMenuTypes.Help_Rhinestone:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_Rhinestone);
                    break;
                case MainMenuTypes.Help_Sticker:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_Sticker);
                    break;
                case MainMenuTypes.Help_EIT:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_EIT);
                    break;
                case MainMenuTypes.Help_RollFeeder:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_RollFeeder);
                    break;
                case MainMenuTypes.Help_Perforating:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_Perforating);
                    break;
                case MainMenuTypes.Help_PrintToCut:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_PrintToCut);
                    break;
                case MainMenuTypes.Help_VBK:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.QuickRefGuide_VBK);
                    break;
                case MainMenuTypes.Help_Video:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.Help);
                    break;
                case MainMenuTypes.Help_Support:
                    vm.HelpURLCommand.Execute(RenveLor.Core.Utils.HelpURLType.NBAndroidAppSupport);
                    break;
                case MainMenuTypes.Help_Language:
                    vm.LanguageSettingCommand.Execute();
                    break;
                case MainMenuTypes.Help_Proxy:
                    vm.ProxyCommand.Execute();
                    break;
                case MainMenuTypes.Help_Update:
                    vm.AppUpdateCommand.Execute();
                    break;
                case MainMenuTypes.Help_AccountSetting:
                    vm.AccountCommand.Execute();
                    break;
                case MainMenuTypes.Help_UpdateAccountInfo:
                    vm.UpdateAccountInfoCommand.Execute();
                    break;
                case MainMenuTypes.Help_LogOut:
                    vm.SignOutCommand.Execute();
                    break;
                case MainMenuTypes.Help_License:
                    vm.LicenseCommand.Execute();
                    break;
                case MainMenuTypes.Application_About:
                    vm.AboutCommand.Execute();
                    break;

                // Kinds with no case do nothing, including No_Menu and the top-level menu kinds.
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies titles from title_labels to the whole main menu: each top-level item goes to
        /// setLabel, which recurses into submenus. This pass overwrites titles set by
        /// UpdateLabelText. It reads NSApplication.SharedApplication.MainMenu when called, so it
        /// acts on whatever menu is installed at that moment.
        /// </summary>
        public static void SetMainMenuLabel()
        {
            var menu = NSApplication.SharedApplication.MainMenu;
            for (int i = 0; i < menu.Count; i++)
            {
                setLabel(menu.ItemAt(i));
            }
        }

        /// <summary>
        /// Makes target the action target of each app-defined item, walking top-level items and
        /// their submenus through setTarget, which also attaches the keyboard shortcuts. System
        /// items and items that are not MainMenuItemView keep their targets, and their submenus are
        /// not visited.
        /// </summary>
        public static void SetMainMenuTarget(NSResponder target)
        {
            var menu = NSApplication.SharedApplication.MainMenu;
            for (int i = 0; i < menu.Count; i++)
            {
                setTarget(menu.ItemAt(i), target);
            }
        }

        /// <summary>
        /// Sets Enabled on the top-level items only, without consulting GetEnabled. Items inside
        /// submenus are not touched and keep their own enabled state.
        /// </summary>
        public static void SetEnableForAllMainMenu(bool isEnabled)
        {
            var menu = NSApplication.SharedApplication.MainMenu;
            for (int i = 0; i < menu.Count; i++)
            {
                menu.ItemAt(i).Enabled = isEnabled;
            }
        }

        /// <summary>
        /// Re-evaluates hidden state for the whole menu tree from the view-model flags.
        /// UpdateVisibility is private and only setHidden calls it, so in this class hidden state
        /// changes only when this method runs again.
        /// </summary>
        public static void SetHiddenForMainMenu(MainViewModel vm)
        {
            var menu = NSApplication.SharedApplication.MainMenu;
            for (int i = 0; i < menu.Count; i++)
            {
                setHidden(vm, menu.ItemAt(i));
            }
        }

        /// <summary>
        /// Depth-first walk: each item is updated before its submenu items, and every item is
        /// visited whatever its kind, including No_Menu items and items under a hidden parent.
        /// </summary>
        private static void setHidden(MainViewModel vm, NSMenuItem item)
        {
            MainMenuUtils.UpdateVisibility(vm, item);

            if (item.Submenu != null)
            {
                for (int i = 0; i < item.Submenu.Count; i++)
                {
                    setHidden(vm, item.Submenu.ItemAt(i));
                }
            }
        }

        /// <summary>
        /// Sets the item's title from the table, copies it to the submenu's title so the menu and
        /// the item that opens it show the same text, then recurses into every child. The copy
        /// comes after item.Title is assigned, so the submenu gets the new text. A
        /// non-MainMenuItemView item gets an empty title.
        /// </summary>
        private static void setLabel(NSMenuItem item)
        {
            item.Title = getLabelText(MainMenuUtils.getEnum(item));

            if (item.Submenu != null)
            {
                item.Submenu.Title = item.Title;
                for (int i = 0; i < item.Submenu.Count; i++)
                {
                    setLabel(item.Submenu.ItemAt(i));
                }
            }
        }

        /// <summary>
        /// Returns before touching the shortcut, target or children of system and No_Menu items.
        /// For every other item it adds any shortcut, points the action at target, and recurses
        /// depth first.
        /// </summary>
        private static void setTarget(NSMenuItem item, NSResponder target)
        {
            var type = MainMenuUtils.getEnum(item);
            // Returning here leaves the existing Target of the system Hide, Hide Others, Show All,
            // Minimize and Zoom items unchanged. It also stops the walk below any
            // non-MainMenuItemView item, so none of its children get this target.
            if (isOsOriginalMenu(type)) return;

            // Shortcuts are attached here rather than in setLabel, so they exist only after
            // SetMainMenuTarget has run.
            addKeyEquivalentIfNeeded(type, item);

            // Assigned before recursion, so an item and all its submenu items send their actions
            // to the same target.
            item.Target = target;
            if (item.Submenu != null)
            {
                for (int i = 0; i < item.Submenu.Count; i++)
                {
                    setTarget(item.Submenu.ItemAt(i), target);
                }
            }

        }

        /// <summary>
        /// Adds Command-key shortcuts for five kinds: Command+&gt; for Layer_Hide, Command+} for
        /// bring to front, Command+{ for send to back, Command++ for zoom in and Command+* for snap
        /// to grid. KeyEquivalent holds the character itself. Other kinds keep whatever shortcut
        /// they already had.
        /// </summary>
        private static void addKeyEquivalentIfNeeded(MainMenuTypes type, NSMenuItem item)
        {
            switch (type)
            {
                case MainMenuTypes.Layer_Hide:
                    item.KeyEquivalent = ">";
                    // The mask replaces any modifiers already on the item, so the shortcut is the
                    // Command key plus the character alone.
                    item.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
                    break;
                case MainMenuTypes.Layer_Bring_Front:
                    item.KeyEquivalent = "}";
                    item.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
                    break;
                case MainMenuTypes.Layer_Bring_Back:
                    item.KeyEquivalent = "{";
                    item.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
                    break;
                case MainMenuTypes.Display_ZoomIn:
                    item.KeyEquivalent = "+";
                    item.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
                    break;
                case MainMenuTypes.Display_SnapGrid:
                    item.KeyEquivalent = "*";
                    item.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true for kinds whose items keep their own target: the application Hide, Hide
        /// Others and Show All items, Window Minimize and Zoom, and No_Menu, which covers any item
        /// that is not a MainMenuItemView.
        /// </summary>
        private static bool isOsOriginalMenu(MainMenuTypes type)
        {
            switch (type)
            {
                case MainMenuTypes.Application_HideNew:
                case MainMenuTypes.Application_ShowAll:
                case MainMenuTypes.Application_HideOther:
                case MainMenuTypes.Window_Minimize:
                case MainMenuTypes.Window_Zoom:
                    return true;
                case MainMenuTypes.No_Menu:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every method here identifies an item only through this cast. A MainMenuItemView reports
        /// its kind through GetEnum, and any other NSMenuItem becomes No_Menu. Each switch in this
        /// class either sends No_Menu to its default or, in isOsOriginalMenu, treats it as a system
        /// item.
        /// </summary>
        private static MainMenuTypes getEnum(NSMenuItem item)
        {
            MainMenuTypes type = MainMenuTypes.No_Menu;
            MainMenuItemView itemView = item as MainMenuItemView;
            if (itemView != null)
            {
                type = itemView.GetEnum();
            }
            return type;
        }
    }
}
