/*
 * Enumerations shared by services. Several end with alias members that reuse an earlier value, so
 * an alias compares equal to its target, and one switch cannot list both as case labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveLor.Core.Services
{
    public enum MessageDialogType
    {
        Information,
        Question,
        Warning,
        Error,
        Checkmark,
        YesNoCancel,
        TransferSuccess,
        TransferFail,

        /// <summary>
        /// These are aliases: ERROR equals Error (3) and COMPLETE equals Checkmark (4).
        /// </summary>
        ERROR = Error,
        COMPLETE = Checkmark,
    }

    public enum ObjectTypes
    {
        Shape,
        Text,
        FileImport,
        ImageTrace,
        Path,
        Freehand,
        Rhinestone,
        Canvas,
    }

    /// <summary>
    /// USB転送の結果
    /// </summary>
    public enum TransferStatus
    {
        /// <summary>
        /// Success is 0, so a default-initialised TransferStatus reads as success.
        /// </summary>
        Success,
        NotAccept,
        ConnectionFail,
        MultipleConnected,
        Timeout,
        InvalidInputData,
        InternalError,
    }

    public enum TransferFailType
    {
        /// <summary>
        /// NotSet is 0, the default; SendFcm is 1 and ReceiveScanData is 2, and the three later
        /// names are aliases of those two.
        /// </summary>
        NotSet,
        SendFcm,
        ReceiveScanData,

        default_ = SendFcm,
        INFORMATION_ON_FCM_FILE = SendFcm,
        __FAILED__RECEVIE = ReceiveScanData,
    }

    public enum TransferKind
    {
        Fcm,
        Firmware,

        /// <summary>
        /// Alias of Fcm (0).
        /// </summary>
        FCM = Fcm,
    }

    public enum MajorShapeTypes
    {
        Shape,
        Border,
        Logo,
        LineEmbossing,
        RegionEmbossing,
        Foiling,
        Stamp,
        Rhinestone,
        Perforating,
        RollFeeder,
        VinylBlade,
        IMAGE,
        FREEHAND,
        CATEGORY_INS_AND_LINE,
        CATEGORY_HAND_WRITING,
        CATEGORY_BLOCK_ARROW,
        CATEGORY_BARCODE,
        CATEGORY_ARROW,
    }

    public enum SelectableFileSetMode
    {
        All,
        Individual,
        Unlimited,
    }

    public enum ImageType
    {
        /// <summary>
        /// Unknown is 0, so a default ImageType is Unknown. The eight later names are aliases; for
        /// example, JPG and JPEG both equal Jpeg (2).
        /// </summary>
        Unknown,
        Bmp,
        Jpeg,
        Png,
        Gif,

        UNKNOWN = Unknown,
        Other = Unknown,
        BMP = Bmp,
        Bitmap = Bmp,
        JPEG = Jpeg,
        JPG = Jpeg,
        PNG = Png,
        GIF = Gif,
    }

    public enum CommandType
    {
        /// <summary>
        /// No member sets a value, so values follow declaration order, and inserting a member
        /// shifts every value after it.
        /// </summary>
        Open,
        Export,
        Transfer,
        Transferusb,
        Message,
        Proxy,
        Login,
        Signin,
        SignOut,
        Logout,
        Authenticate,
        CheckActivation,
        IsActive,
        ProtectCode,
        FcmPreview,
        Imagetrace,
        CutWithError,
        HideWindowWithError,
        ShowAbout,
        About,
        ShowLicense,
        License,
        ShowInstructionManual,
        ShowAppInfo,
        Update,
        Install,
    }

    public enum WindowTypes
    {
        Modal,
        Modeless,
        Modal_NoResize,
        Modeless_NoResize,
        Modal_Sizable,
    }

    public enum ProtectedDataType
    {
        /// <summary>
        /// Passed with each string to IProtectedDataService. Values follow declaration order from
        /// KIND_ACCESS_CODE at 0, so reordering changes which kind a stored value was made with.
        /// </summary>
        KIND_ACCESS_CODE,
        KIND_LAST_AUTH_DATE,
        KIND_PROXY_PASSWORD,
        AccountId,
        ProxyServer,
        ProxyPassword,
        Proxy,
        Signature,
        File,
        Clip,
        CropMarkCode,
        NikonCode,
        CanonCode,
    }

    public enum LinePattern
    {
        /// <summary>
        /// Line is 0, the default.
        /// </summary>
        Line,
        DashedLine1_1,
        DashedLine1_3,
        DashedLine3_1,
        DashedLine3_3,
        DashedLine3_6,
        DashedLine3_9,
        DashedLine9_3,
    }
}
