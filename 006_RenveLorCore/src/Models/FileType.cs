namespace RenveLor.Core.Models
{
    /// <summary>
    /// FileModeTypeEnumList Cutter Jedge Export mode
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Values are implicit from 0, so inserting a member shifts every later value. Unknown is
        /// 0, the enum default.
        /// </summary>
        Unknown,    //  UNKNOWN
        Bmp,        //  BMP
        Jpeg,       //  JPEG
        Tiff,       //  TIFF
        Png,        //  PNG
        Gif,        //  GIF
        Xps,        //  XPS
        Pdf,        //  PDF
        Pdfa,       //  PDFA
        Msword,     //  MS-WORD
        Excel,      //  MS-EXCEL
        Powerpoint, //  MS-POWERPOINT
        Text,       //  TEXT
        Exe,        //  EXE
        Rtf,        //  RTF
        Fcm,        //  FCM
        Fcmx,       //  FCMX
        Svg,        //  SVG
        Dxf,        //  DXF

        /// <summary>
        /// Aliases share their target's value. For example, Cwprj, CanvasWorkspace and Rabbit all
        /// equal Fcmx and cannot be told apart at run time.
        /// </summary>
        Bitmap = Bmp, JPEG = Jpeg, TIFF = Tiff, GIF = Gif, XPS = Xps, PDF = Pdf, Word = Msword, Power_Point = Powerpoint, Cwprj = Fcmx,
        MsOffice = Msword, MsExcel = Excel, MsPowerPoint = Powerpoint, ArtisanCut = Fcm, CanvasWorkspace = Fcmx,
        BMP = Bmp, PNG = Png, PowerPoint = Powerpoint, EXE = Exe, FCM = Fcm, SVG = Svg, Rabbit = Fcmx,
    }
}
