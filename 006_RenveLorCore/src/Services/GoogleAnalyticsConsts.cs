/*
 * Collects the string vocabulary for Google Analytics tracking: a tracking identifier, event
 * categories, actions and labels, all as public static fields. GetCommandTypeCategory turns a
 * CommandType into one of the first group of categories and falls back to Common; the string array
 * that follows lists that same group. GoogleAnalyticsExtension picks object panel, control panel,
 * rhinestone, weeding box and distribute values from here. The fields are static but neither const
 * nor readonly, so a reassignment at runtime is seen by every later reader, except for values
 * already copied into the array.
 */
using System;
using System.Linq;
using RenveLor.Core.Utils;
using MvvmCross.Platform;

namespace RenveLor.Core.Services
{
    public class GoogleAnalyticsConsts
    {
        /// <summary>
        /// Public and writable, so code may replace it at runtime; each read returns whatever value
        /// is current.
        /// </summary>
        public static string TrackingID = "UA-XXXXXXXXX-X";

        /// <summary>
        /// Categories for command-driven events. GetCommandTypeCategory below returns one of these
        /// nine, with Common as the fallback for any CommandType it does not name. Proxy and
        /// License here are separate from ProxyPC and LicensePC further down, which only differ by
        /// the PC suffix.
        /// </summary>
        public static string GACategory_Export = "Export";
        public static string GACategory_Transfer = "Transfer";
        public static string GACategory_TransferUSB = "TransferUSB";
        public static string GACategory_Logout = "Logout";
        public static string GACategory_Proxy = "Proxy";
        public static string GACategory_License = "License";
        public static string GACategory_IsActive = "IsActive";
        public static string GACategory_Message = "Message";
        public static string GACategory_Common = "Common";

        /// <summary>
        /// Maps eight CommandType members each to its own category and every other value to Common;
        /// for example, CommandType.Transferusb gives TransferUSB. Each call reads the field anew,
        /// so a reassigned category string is picked up here, unlike in the array below. Case order
        /// does not matter, because each value matches at most one case.
        /// </summary>
        public static string GetCommandTypeCategory(CommandType type)
        {
            switch (type)
            {
                case CommandType.Export:
                    return GACategory_Export;
                case CommandType.Transfer:
                    return GACategory_Transfer;
                case CommandType.Transferusb:
                    return GACategory_TransferUSB;
                case CommandType.Logout:
                    return GACategory_Logout;
                case CommandType.Proxy:
                    return GACategory_Proxy;
                case CommandType.IsActive:
                    return GACategory_IsActive;
                case CommandType.License:
                    return GACategory_License;
                case CommandType.Message:
                    return GACategory_Message;
                default:
                    return GACategory_Common;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this array is filled after the category
        /// fields above and takes their values at type initialization. Reassigning a field later
        /// does not change the array. It holds exactly the nine strings GetCommandTypeCategory can
        /// return, though License precedes IsActive here while the switch has them the other way
        /// round. A new command category needs an entry in both places to keep them matching.
        /// </summary>
        public static string[] GACategories_ScanNCutLink = {
              GACategory_Export,
              GACategory_Transfer,
              GACategory_TransferUSB,
              GACategory_Logout,
              GACategory_Proxy,
              GACategory_License,
              GACategory_IsActive,
              GACategory_Message,
              GACategory_Common,
        };

        /// <summary>
        /// Three action strings declared alongside the command categories; none of them equals a
        /// category value.
        /// </summary>
        public static string GAAction_Called = "Called";
        public static string GAAction_Lang = "Lang";
        public static string GAAction_Argument = "Argument";

        /// <summary>
        /// The one numeric field among the strings, initialised to 60 and writable at runtime like
        /// the rest.
        /// </summary>
        public static int DispatchInterval = 60;

        /// <summary>
        /// Screen categories whose reported values do not echo the field names: Splash and Login
        /// report SplashWindow1PC and SplashWindow2PC, and Main reports FirstpagePC. When matching
        /// reports to fields, search by value rather than by name.
        /// </summary>
        public static string GACategory_PC_Splash = "SplashWindow1PC";
        public static string GACategory_PC_Login = "SplashWindow2PC";
        public static string GACategory_PC_Main = "FirstpagePC";

        /// <summary>
        /// Object panel categories, one per panel.
        /// GoogleAnalyticsExtension.GetSelectedObjectCategory maps MajorShapeTypes onto them,
        /// sending Logo to the Words value and any unlisted type to Shapes. Like every PC category
        /// in this class, each value ends in PC.
        /// </summary>
        public static string GACategory_PC_ObjectPanel_Shapes = "ShapesPC";
        public static string GACategory_PC_ObjectPanel_Borders = "BordersPC";
        public static string GACategory_PC_ObjectPanel_Words = "WordsPC";
        public static string GACategory_PC_ObjectPanel_Stamp = "StampsPC";
        public static string GACategory_PC_ObjectPanel_Rhinestone = "RhinestonesPC";
        public static string GACategory_PC_ObjectPanel_LineEmbossing = "LineEmbossingsPC";
        public static string GACategory_PC_ObjectPanel_RegionEmbossing = "RegionEmbossingsPC";
        public static string GACategory_PC_ObjectPanel_Foiling = "FoilingsPC";
        public static string GACategory_PC_ObjectPanel_RollFeeder = "RollFeedersPC";
        public static string GACategory_PC_ObjectPanel_Perforating = "PerforatingPC";

        /// <summary>
        /// Control panel categories chosen by GetSelectedControlCategory. Edit, EditArea, Layer and
        /// Rhinestone get their own values, with EditArea reporting ArtboardPC, and every other
        /// ControlModeTypes value falls back to PropertiesPC. RhinestonePC here differs from the
        /// object panel's RhinestonesPC by a single s, so the two remain separate categories.
        /// </summary>
        public static string GACategory_PC_ControlPanel_Properties = "PropertiesPC";
        public static string GACategory_PC_ControlPanel_Edit = "EditPC";
        public static string GACategory_PC_ControlPanel_Layers = "LayersPC";
        public static string GACategory_PC_ControlPanel_Artboard = "ArtboardPC";
        public static string GACategory_PC_ControlPanel_Rhinestone = "RhinestonePC";

        /// <summary>
        /// Dialog and feature categories, several of them renamed relative to the field:
        /// SaveConfirmation reports ConfirmPC and NOGUI reports NoGuiPC. The two image trace steps
        /// report ImageTrace1PC and ImageTrace2PC, and Sticker reports PrintableStickerPC.
        /// </summary>
        public static string GACategory_PC_Resize = "ResizePC";
        public static string GACategory_PC_OffsetLine = "OffsetLinePC";
        public static string GACategory_PC_About = "AboutPC";
        public static string GACategory_PC_Account = "AccountPC";
        public static string GACategory_PC_Proxy = "ProxyPC";
        public static string GACategory_PC_SoftwareUpdate = "SoftwareUpdatePC";
        public static string GACategory_PC_License = "LicensePC";
        public static string GACategory_PC_Language = "LanguagePC";
        public static string GACategory_PC_SaveConfirmation = "ConfirmPC";
        public static string GACategory_PC_NOGUI = "NoGuiPC";
        public static string GACategory_PC_ImageTrace_FileSelect = "ImageTrace1PC";
        public static string GACategory_PC_ImageTrace_Exec = "ImageTrace2PC";
        public static string GACategory_PC_WeedingBox = "WeedingBoxPC";
        public static string GACategory_PC_Sticker = "PrintableStickerPC";

        /// <summary>
        /// Action strings. Most repeat the field name after the prefix, but some must be looked up
        /// by value: TOS reports Terms, Signout reports SignOut and Zoom_Tool reports ZoomButton.
        /// An underscore in a field name may appear as a hyphen, as in Zoom_Up giving Zoom-Up, or
        /// as a space, as in Open_Recent giving Open Recent.
        /// </summary>
        public static string GAAction_SigninInterval = "SigninInterval";
        public static string GAAction_Signin = "Signin";
        public static string GAAction_Signout = "SignOut";
        public static string GAAction_NewAccount = "NewAccount";
        public static string GAAction_TOS = "Terms";
        public static string GAAction_ForgetID = "ForgetID";
        public static string GAAction_ForgetPassword = "ForgetPassword";
        public static string GAAction_SNCOnline = "SNCOnline";
        public static string GAAction_ProxySetting = "ProxySetting";
        public static string GAAction_LanguageSetting = "LanguageSetting";
        public static string GAAction_Version = "Version";
        public static string GAAction_ShowUpdate = "ShowUpdate";
        public static string GAAction_Language = "Language";
        /// <summary>
        /// Export, License and Proxy share their text with the command categories of the same name,
        /// and Lock shares it with GALabel_Lock. The string alone does not tell them apart; only
        /// the slot it occupies in an event does.
        /// </summary>
        public static string GAAction_Export = "Export";
        public static string GAAction_Undo = "Undo";
        public static string GAAction_Redo = "Redo";
        public static string GAAction_Select = "Select";
        public static string GAAction_HandTool = "HandTool";
        /// <summary>
        /// Zoom-Up and Zoom-Down here, Zoom-In and Zoom-Out, Zoom-Drag, and the fixed percentage
        /// zooms further below are all distinct strings, so each zoom gesture has its own action
        /// value.
        /// </summary>
        public static string GAAction_Zoom_Up = "Zoom-Up";
        public static string GAAction_Zoom_Down = "Zoom-Down";
        public static string GAAction_Zoom = "Zoom";
        public static string GAAction_Zoom_Tool = "ZoomButton";
        public static string GAAction_Cut_Draw = "Cut-Draw";
        /// <summary>
        /// Line and text attribute actions; the control-panel variants further down (Color-Fill,
        /// Color-Line, Line-Up, Font, Style) are different strings from these.
        /// </summary>
        public static string GAAction_FillColor = "FillColor";
        public static string GAAction_LineColor = "LineColor";
        public static string GAAction_LineWidth = "LineWidth";
        public static string GAAction_LineDashPattern = "LineDashPattern";
        public static string GAAction_PierceSpacing = "PierceSpacing";
        public static string GAAction_TextFont = "TextFont";
        public static string GAAction_TextStyle = "TextStyle";
        public static string GAAction_CharactorSpacing = "CharactorSpacing";
        public static string GAAction_CanvasProject = "CanvasProject";
        public static string GAAction_Text = "Text";
        public static string GAAction_TextPut = "TextPut";
        /// <summary>
        /// ImportImageFile and ImportImageFile-Ext are separate values, as is ImportImage below.
        /// </summary>
        public static string GAAction_ImportImageFile = "ImportImageFile";
        public static string GAAction_ImportImageFile_Ext="ImportImageFile-Ext";
        public static string GAAction_ImageTrace = "ImageTrace";
        public static string GAAction_Path = "Path";
        public static string GAAction_PathPut = "PathPut";
        public static string GAAction_FreehandPath = "FreehandPath";
        public static string GAAction_FreehandPathPut = "FreehandPathPut";
        public static string GAAction_PlaceRhinestone = "PlaceRhinestone";
        public static string GAAction_New = "New";
        public static string GAAction_Open = "Open";
        public static string GAAction_Save = "Save";
        public static string GAAction_SaveAs = "SaveAs";
        public static string GAAction_ImportImage = "ImportImage";
        public static string GAAction_Quit = "Quit";
        public static string GAAction_Cut = "Cut";
        public static string GAAction_Copy = "Copy";
        public static string GAAction_Paste = "Paste";
        public static string GAAction_SelectAll = "SelectAll";
        public static string GAAction_ClearSelection = "ClearSelection";
        public static string GAAction_ChangeLineAttr = "ChangeLineAttr";
        public static string GAAction_Resize = "Resize";
        public static string GAAction_Flip = "Flip";
        public static string GAAction_Align = "Align";
        public static string GAAction_Overlap = "Overlap";
        public static string GAAction_OffsetLine = "OffsetLine";
        public static string GAAction_Duplicate = "Duplicate";
        public static string GAAction_Delete = "Delete";
        public static string GAAction_Eye = "Eye";
        public static string GAAction_Lock = "Lock";
        public static string GAAction_UnlockAll = "UnlockAll";
        public static string GAAction_Group_Ungroup = "Group-Ungroup";
        public static string GAAction_Arrange = "Arrange";
        public static string GAAction_ZoomFit = "Zoom-Fit";
        public static string GAAction_ZoomIn = "Zoom-In";
        public static string GAAction_ZoomOut = "Zoom-Out";
        public static string GAAction_Unit = "Unit";
        public static string GAAction_ShowHideRuler = "ShowHideRuler";
        public static string GAAction_HideShowMatImage = "HideShowMatImage";
        public static string GAAction_HideShowGrid = "HideShowGrid";
        public static string GAAction_SnapToGrid = "SnapToGrid";
        /// <summary>
        /// Online help and support actions, one per help topic, each a distinct value.
        /// </summary>
        public static string GAAction_OnlineQRG = "OnlineQRG";
        public static string GAAction_OnlineHelpRhinestone = "OnlineHelpRhinestone";
        public static string GAAction_OnlineHelpSticker = "OnlineHelpSticker";
        public static string GAAction_OnlineHelpEIT = "OnlineHelpEIT";
        public static string GAAction_OnlineHelpRollFeeder = "OnlineHelpRollFeeder";
        public static string GAAction_OnlineHelpPerforating = "OnlineHelpPerforating";
        public static string GAAction_OnlineVideo = "OnlineVideo";
        public static string GAAction_SupportPage = "SupportPage";
        public static string GAAction_AccountSetting = "AccountSetting";
        public static string GAAction_CheckVersion = "CheckVersion";
        public static string GAAction_License = "License";
        public static string GAAction_About = "About";
        /// <summary>
        /// Context-menu counterparts carry a Context- prefix, so Context-Cut and Cut, for example,
        /// remain distinct strings.
        /// </summary>
        public static string GAAction_ContextCut = "Context-Cut";
        public static string GAAction_ContextCopy = "Context-Copy";
        public static string GAAction_ContextPaste = "Context-Paste";
        public static string GAAction_ContextDuplicate = "Context-Duplicate";
        public static string GAAction_ContextDelete = "Context-Delete";
        public static string GAAction_ContextGroupUngroup = "Context-Group-Ungroup";
        public static string GAAction_ContextFitText = "Context-FitText";
        public static string GAAction_ContextConvertToPath = "Context-ConvertToPath";
        public static string GAAction_ContextArrange = "Context-Arrange";
        /// <summary>
        /// Property field actions come as a base form plus -Up and -Down variants; for example,
        /// PositionX, PositionX-Up and PositionX-Down are three separate values. Angle-Handle adds
        /// a fourth form for the angle.
        /// </summary>
        public static string GAAction_PositionX = "PositionX";
        public static string GAAction_PositionY = "PositionY";
        public static string GAAction_SizeWidth = "SizeWidth";
        public static string GAAction_SizeHeight = "SizeHeight";
        public static string GAAction_Angle = "Angle";
        public static string GAAction_SelectData = "SelectData";
        public static string GAAction_FloatDock = "FloatDock";
        public static string GAAction_Operation = "Operation";
        public static string GAAction_ColorFill = "Color-Fill";
        public static string GAAction_ColorLine = "Color-Line";
        public static string GAAction_LineUp = "Line-Up";
        public static string GAAction_LineDown = "Line-Down";
        public static string GAAction_Line = "Line";
        public static string GAAction_DashPattern = "DashPattern";
        public static string GAAction_Font = "Font";
        public static string GAAction_Style = "Style";
        public static string GAAction_CharactorSpacingUp = "CharactorSpacing-Up";
        public static string GAAction_CharactorSpacingDown = "CharactorSpacing-Down";
        public static string GAAction_FitText_HAlign = "FitText-H-Align";
        public static string GAAction_FitText_VAlign = "FitText-V-Align";
        public static string GAAction_FitText_PathDirection = "FitText-PathDirection";
        public static string GAAction_PositionXUp = "PositionX-Up";
        public static string GAAction_PositionXDown = "PositionX-Down";
        public static string GAAction_PositionYUp = "PositionY-Up";
        public static string GAAction_PositionYDown = "PositionY-Down";
        public static string GAAction_SizeWidthUp = "SizeWidth-Up";
        public static string GAAction_SizeWidthDown = "SizeWidth-Down";
        public static string GAAction_SizeHeightUp = "SizeHeight-Up";
        public static string GAAction_SizeHeightDown = "SizeHeight-Down";
        public static string GAAction_AspectRatio = "AspectRatio";
        public static string GAAction_AngleUp = "Angle-Up";
        public static string GAAction_AngleDown = "Angle-Down";
        public static string GAAction_AngleHandle = "Angle-Handle";
        public static string GAAction_DragDrop = "DragDrop";
        /// <summary>
        /// Artboard actions: ArtboardSize and Direction pair with the GALabel_Artboard values at
        /// the end of the class.
        /// </summary>
        public static string GAAction_ArtboardSize = "ArtboardSize";
        public static string GAAction_RulerUnit = "RulerUnit";
        public static string GAAction_ShowRuler = "ShowRuler";
        public static string GAAction_ShowMatImage = "ShowMatImage";
        public static string GAAction_ShowGrid = "ShowGrid";
        public static string GAAction_SpacingUp = "Spacing-Up";
        public static string GAAction_SpacingDown = "Spacing-Down";
        public static string GAAction_Spacing = "Spacing";
        public static string GAAction_Direction = "Direction";
        /// <summary>
        /// These values match the field names exactly, including ConerType.
        /// </summary>
        public static string GAAction_ConerType = "ConerType";
        public static string GAAction_OriginalLine = "OriginalLine";
        public static string GAAction_OnlyOuterEdge = "OnlyOuterEdge";
        public static string GAAction_Proxy = "Proxy";
        public static string GAAction_Update = "Update";
        public static string GAAction_CheckDetail = "CheckDetail";
        public static string GAAction_OK = "OK";
        public static string GAAction_Cancel = "Cancel";
        public static string GAAction_Error = "Error";
        public static string GAAction_LoadFromPC = "LoadFromPC";
        public static string GAAction_LoadScanData = "LoadScanData";
        public static string GAAction_TransferFCM = "TransferFCM";
        public static string GAAction_ZoomDrag = "Zoom-Drag";
        /// <summary>
        /// The fit actions report Fit2Selection and Fit2All, which share no text with Zoom-Fit
        /// above.
        /// </summary>
        public static string GAAction_ZoomFitSelection = "Fit2Selection";
        public static string GAAction_ZoomFitAll = "Fit2All";
        public static string GAAction_Zoom25Percent = "Zoom-25percent";
        public static string GAAction_Zoom50Percent = "Zoom-50percent";
        public static string GAAction_Zoom100Percent = "Zoom-100percent";
        public static string GAAction_Zoom200Percent = "Zoom-200percent";
        public static string GAAction_Zoom400Percent = "Zoom-400percent";
        /// <summary>
        /// From here on, several values contain spaces instead of hyphens, such as Open Recent and
        /// Distribute Objects, and Style of the Weeding Box is a full phrase.
        /// </summary>
        public static string GAAction_Open_Recent = "Open Recent";
        public static string GAAction_Distribute_Objects = "Distribute Objects";
        public static string GAAction_Horizontal_Distribute_Space = "Horizontal Distribute Space";
        public static string GAAction_Vertical_Distribute_Space = "Vertical Distribute Space";
        public static string GAAction_FitText = "FitText";
        public static string GAAction_ConvertToPath = "ConvertToPath";
        public static string GAAction_WeedingBox = "WeedingBox";
        public static string GAAction_Style_of_the_Weeding_Box = "Style of the Weeding Box";
        public static string GAAction_MaintainAspectRatio = "MaintainAspectRatio";
        public static string GAAction_PasteImageOnWorkArea = "PasteImageOnWorkArea";
        /// <summary>
        /// Tracing actions; the option and level values they go with are the GALabel_ImageTrace and
        /// GALabel_EIT labels.
        /// </summary>
        public static string GAAction_TracingOptions = "TracingOptions";
        public static string GAAction_OutputTracingLevel = "OutputTracingLevel";
        public static string GAAction_TraceOuterEdgeOnly = "TraceOuterEdgeOnly";
        public static string GAAction_TransferFCMviaUSB = "TransferFCMviaUSB";
        public static string GAAction_CheckMachineUpdate = "CheckMachineUpdate";
        public static string GAAction_PrintableSticker = "PrintableSticker";
        public static string GAAction_AddLocalImage = "AddLocalImage";
        public static string GAAction_Frames = "Frames";
        public static string GAAction_SheetSize = "SheetSize";
        public static string GAAction_StoneSize = "StoneSize";
        public static string GAAction_FillPatterns = "FillPatterns";
        /// <summary>
        /// The value is just Count; nothing in the string itself mentions rhinestones.
        /// </summary>
        public static string GAAction_RhinestoneCount = "Count";
        public static string GAAction_ViewPortalSite1 = "ViewPortalSite1";
        /// <summary>
        /// The value spells Fcm in mixed case while the field name uses FCM; the value is what gets
        /// reported.
        /// </summary>
        public static string GAAction_ImportFCMFromMachine = "ImportFcmFromMachine";
        public static string GAAction_ImportScanDataFromMachine = "ImportScanDataFromMachine";

        /// <summary>
        /// Labels that qualify an action. Many come in opposite pairs: ON/OFF, Show/Hide,
        /// Lock/Unlock, Group/Ungroup, Float/Dock and Check/Uncheck.
        /// </summary>
        public static string GALabel_ON = "ON";
        public static string GALabel_OFF = "OFF";
        public static string GALabel_Show = "Show";
        public static string GALabel_Hide = "Hide";
        public static string GALabel_Lock = "Lock";
        public static string GALabel_Unlock = "Unlock";
        public static string GALabel_Group = "Group";
        public static string GALabel_Ungroup = "Ungroup";
        public static string GALabel_Float = "Float";
        public static string GALabel_Dock = "Dock";
        public static string GALabel_Check = "Check";
        public static string GALabel_Uncheck = "Uncheck";
        public static string GALabel_Horizontal = "Horizontal";
        public static string GALabel_Vertical = "Vertical";
        /// <summary>
        /// Alignment labels. GoogleAnalyticsExtension.GetAlignmentKind returns these same texts as
        /// literals rather than reading these fields, so reassigning a field would not change what
        /// it reports.
        /// </summary>
        public static string GALabel_Top = "Top";
        public static string GALabel_Middle = "Middle";
        public static string GALabel_Bottom = "Bottom";
        public static string GALabel_Left = "Left";
        public static string GALabel_Center = "Center";
        public static string GALabel_Right = "Right";
        /// <summary>
        /// Pathfinder labels. GetPathfinderKindString returns identical literals (Weld, Divide,
        /// RemoveOverlapped, Subtract) rather than reading these fields.
        /// </summary>
        public static string GALabel_Weld = "Weld";
        public static string GALabel_Divide = "Divide";
        public static string GALabel_RemoveOverlapped = "RemoveOverlapped";
        public static string GALabel_Subtract = "Subtract";
        /// <summary>
        /// Arrange labels; GetArrangeKindString builds its own literals instead of reading these.
        /// </summary>
        public static string GALabel_BringToFront = "BringToFront";
        public static string GALabel_BringForward = "BringForward";
        public static string GALabel_SendBackward = "SendBackward";
        public static string GALabel_SendToBack = "SendToBack";
        /// <summary>
        /// Unit labels in lowercase; GetUnitKind returns its own literals, mm and Inch, without
        /// reading these fields.
        /// </summary>
        public static string GALabel_mm = "mm";
        public static string GALabel_inch = "inch";
        public static string GALabel_SVG = "SVG";
        public static string GALabel_FCM = "FCM";
        /// <summary>
        /// Rhinestone arrangement labels returned by GetRhinestoneArrangementLabel. The OuterBorder
        /// pattern reports Outline, and None also serves as the fallback for unlisted patterns.
        /// </summary>
        public static string GALabel_RS_Pattern_None = "None";
        public static string GALabel_RS_Pattern_Outline = "Outline";
        public static string GALabel_RS_Pattern_Grid = "Grid";
        public static string GALabel_RS_Pattern_Contour = "Contour";
        public static string GALabel_RS_Pattern_Circular = "Circular";
        public static string GALabel_RS_Pattern_Hybrid = "Hybrid";
        /// <summary>
        /// Sticker sheet labels embed their dimensions; the escaped quotes make the square and long
        /// values read 12" x 12" and 12" x 24".
        /// </summary>
        public static string GALabel_Sticker_Sheet_A4 = "A4(8.3 x 11.7 inches)";
        public static string GALabel_Sticker_Sheet_Postcard = "Postcard(3.9 x 5.8 inches)";
        public static string GALabel_Sticker_Sheet_12_12 = "12\" x 12\"";
        public static string GALabel_Sticker_Sheet_12_24 = "12\" x 24\"";
        public static string GALabel_Sticker_Sheet_Letter = "Letter(8.5 x 11 inches)";
        /// <summary>
        /// Image trace option labels. The EIT level Middle has the same text as GALabel_Middle, so
        /// the two are distinguished only by the action reported with them.
        /// </summary>
        public static string GALabel_ImageTrace_Option_Outline = "TraceOutline";
        public static string GALabel_ImageTrace_Option_Color = "TraceByColor";
        public static string GALabel_ImageTrace_Option_EIT = "EIT";
        public static string GALabel_EIT_OutputTracingLevel_Low = "Low";
        public static string GALabel_EIT_OutputTracingLevel_Middle = "Middle";
        public static string GALabel_EIT_OutputTracingLevel_High = "High";
        /// <summary>
        /// Weeding box style labels are full phrases. GetWeedingBoxLabel picks Spacing for
        /// WBT_SpaceSpecification, Rectangle for WBT_RectSpecification, and Recursive for every
        /// other WeedBoxType.
        /// </summary>
        public static string GALabel_WeedingBox_Style_Rectangle = "Specify the Rectangle Size";
        public static string GALabel_WeedingBox_Style_Spacing = "Specify the Spacing from the Selected Object";
        public static string GALabel_WeedingBox_Style_Recursive = "Recursive";
        /// <summary>
        /// Artboard labels. These size values carry no inch marks, unlike the sticker sheet labels,
        /// and the 12 x 24 value ends with a space that any comparison must include.
        /// </summary>
        public static string GALabel_Artboard_Size_12_12 = "12 x 12";
        public static string GALabel_Artboard_Size_12_24 = "12 x 24 ";
        public static string GALabel_Artboard_Size_Roll = "Rolled material";
        public static string GALabel_Artboard_Direction_Land = "Landscape";
        public static string GALabel_Artboard_Direction_Port = "Portrait";

        /// <summary>
        /// Read by GetAlignmentKind for the Horizontal and Vertical AlignmentPosition values, the
        /// only alignment cases that take a field from here rather than a literal.
        /// </summary>
        public static string GALabel_Distribute_Horizontal = "Horizontal Distribute Center";
        public static string GALabel_Distribute_Vertical = "Vertical Distribute Center";

        public static string GALabel_ = "";
    }
}
