/*
 * Holds fixed millimetre geometry for corner alignment marks and turns it into two coordinate
 * systems on demand. Canvas values go through ToSC with UNIT, and FCM values go through
 * FcmData.UNIT_UM and FcmxUtil.ToInt. The cut-area properties build on the converted margins and
 * mark sizes, and no state is kept between calls.
 */
using FCM.Core;
using ScanCanvas.Fcmx;
using ScanCanvas.Geometry;

namespace ScanCanvas.Canvas
{
    public class AlignMarkInfo
    {
        public enum Position
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight
        }
        
        public const double LEFT = 7;
        public const double TOP = 7;
        public const double RIGHT = 7;
        public const double BOTTOM = 7;

        public const double WIDTH = 10;
        public const double HEIGHT = 12;
        public const double CIRCLE_LEFT = 5;
        public const double CIRCLE_TOP = 7;
        public const double CIRCLE_RIGHT = 5;
        public const double CIRCLE_BOTTOM = 5;

        private const double FCM_X1_MM = 9;
        private const double FCM_Y1_MM = 11;
        private const double FCM_X2_MM = 9;
        private const double FCM_Y2_MM = 9;

        public const string FILENAME_MAC = "AlignMark.pdf";
        public const string FILENAME_WIN = "Resources/AlignMark.xaml";
        public const string RESOUCENAME_WIN = "AlignMark";

        /// <summary>
        /// UNIT tags the raw constants as millimetres, and ToSC passes each one through
        /// UnitConverter with that unit, so Left through Height return canvas units rather than mm.
        /// </summary>
        public const UnitConverter.Unit UNIT = UnitConverter.Unit.mm;
        public static double ToSC(double value)
        {
            return UnitConverter.ToSC(value, UNIT);
        }
        public static double Left
        {
            get { return ToSC(LEFT); }
        }
        public static double Top {
            get { return ToSC(TOP); }
        }
        public static double Right {
            get { return ToSC(RIGHT); }
        }
        
        public static double Bottom {
            get { return ToSC(BOTTOM); }
        }
        public static double Width {
            get { return ToSC(WIDTH); }
        }

        public static double Height
        {
            get { return ToSC(HEIGHT); }
        }

        /// <summary>
        /// FCM positions use their own mm constants, not the canvas ones: the mm value is
        /// multiplied by FcmData.UNIT_UM, and FcmxUtil.ToInt turns the product into an integer.
        /// </summary>
        public static int FCM_X1
        {
            get { return FcmxUtil.ToInt(FCM_X1_MM*FcmData.UNIT_UM); }
        }
        public static int FCM_Y1
        {
            get { return FcmxUtil.ToInt(FCM_Y1_MM * FcmData.UNIT_UM); }
        }
        public static int FCM_X2
        {
            get { return FcmxUtil.ToInt(FCM_X2_MM * FcmData.UNIT_UM); }
        }
        public static int FCM_Y2
        {
            get { return FcmxUtil.ToInt(FCM_Y2_MM * FcmData.UNIT_UM); }
        }


        /// <summary>
        /// Each cut-area edge is the margin plus the mark size on that axis, converted separately:
        /// left is ToSC(7) + ToSC(10), and top is ToSC(7) + ToSC(12).
        /// </summary>
        public static double CutAreaLeft
        {
            get { return Left + Width; }
        }

        public static double CutAreaTop
        {
            get { return Top + Height; }
        }
        

        /// <summary>
        /// Right and bottom reuse Width and Height, so the same mark size is added on opposite
        /// edges.
        /// </summary>
        public static double CutAreaRight
        {
            get { return Right + Width; }
        }

        public static double CutAreaBottom
        {
            get { return Bottom + Height; }
        }




    }
}
