/*
 * Holds the weeding box settings in one shared instance. Lengths and spacings are stored in SC
 * units and converted through UnitManager on every get and set. A reader therefore sees values in
 * whatever base unit UnitManager currently uses, while the stored SC values stay the same when
 * that unit changes. The box type and the two flags are plain fields passed through unchanged.
 */
using ScanCanvas.Figure;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.Models
{
    class WeedingBoxSettingManager
    {
        /// <summary>
        /// 50.0/10.0*100 gives 500 SC. Taking 5080 SC as 2 inch, as stated below, that is 2540 SC
        /// per inch, so 500 SC works out to 5 mm.
        /// </summary>
        public const double DEFAULT_SPACING_SC = 50.0/10.0*100;
        /// <summary>
        /// Same 500 SC value as the external spacing, but kept as a separate constant and field so
        /// the two can differ.
        /// </summary>
        public const double DEFAULT_OBJECT_SPACING_SC = 50.0/10.0*100;

        //5080 = 2inch
        public const double DEFAULT_LENGTH_SC = 5080.0;

        /// <summary>
        /// Created eagerly by the static initializer and never replaced, so all callers share one
        /// set of settings.
        /// </summary>
        private static WeedingBoxSettingManager instance = new WeedingBoxSettingManager();
        public static WeedingBoxSettingManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// All four lengths are nullable SC values, and the properties hand them to UnitManager
        /// without checking for null.
        /// </summary>
        private double? horizontalLength;
        private double? verticalLength;
        private double? externalOffsetSpacing;
        private double? recursiveObjectSpacing;
        private WeedBoxType weedType;
        private bool keepAspectRatio;
        private bool groupAsSingleObject;
        /// <summary>
        /// The defaults give a 2 inch by 2 inch rectangular box with aspect ratio kept and grouping
        /// off.
        /// </summary>
        private WeedingBoxSettingManager()
        {
            horizontalLength = DEFAULT_LENGTH_SC;
            verticalLength = DEFAULT_LENGTH_SC;
            externalOffsetSpacing = DEFAULT_SPACING_SC;
            recursiveObjectSpacing = DEFAULT_OBJECT_SPACING_SC;
            weedType = WeedBoxType.Rectangular;
            keepAspectRatio = true;
            groupAsSingleObject = false;
        }

        public double? HorizontalLength
        {
            get
            {
                // Converted on every read, so the same stored value reads differently after the
                // base unit changes.
                return UnitManager.Instance.ConvertUnitFromSC(horizontalLength);
            }
            set
            {
                // The incoming value is taken to be in the current base unit and is stored back in
                // SC.
                horizontalLength = UnitManager.Instance.ConvertUnitToSC(value);
            }
        }

        public double? VerticalLength
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(verticalLength);
            }
            set
            {
                verticalLength = UnitManager.Instance.ConvertUnitToSC(value);
            }
        }

        public double? ExternalOffsetSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(externalOffsetSpacing);
            }
            set
            {
                externalOffsetSpacing = UnitManager.Instance.ConvertUnitToSC(value);
            }
        }

        public double? RecursiveObjectSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(recursiveObjectSpacing);
            }
            set
            {
                recursiveObjectSpacing = UnitManager.Instance.ConvertUnitToSC(value);
            }
        }

        /// <summary>
        /// Unlike the length properties, no unit conversion applies here.
        /// </summary>
        public WeedBoxType WeedType
        {
            get
            {
                return weedType;
            }
            set
            {
                weedType = value;
            }
        }

        public bool KeepAspectRatio
        {
            get
            {
                return keepAspectRatio;
            }
            set
            {
                keepAspectRatio = value;
            }
        }

        public bool GroupAsSingleObject
        {
            get
            {
                return groupAsSingleObject;
            }
            set
            {
                groupAsSingleObject = value;
            }
        }
    }
}
