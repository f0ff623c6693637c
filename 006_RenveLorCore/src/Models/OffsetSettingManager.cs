/*
 * Holds the current offset options in one eagerly created process-wide instance. Spacing is kept
 * internally as an SC value: the setter converts its input with ConvertUnitToSC, and the getter
 * converts back with ConvertUnitFromSC on every read. The other options are stored and returned
 * exactly as given.
 */
using ScanCanvas.Figure;

namespace RenveLor.Core.Models
{
    internal class OffsetSettingManager
    {
        /// <summary>
        /// Default spacing expressed in SC units, not in the display unit.
        /// </summary>
        public const double DEFAULT_SPACING_SC = 500;
        /// <summary>
        /// Nullable, so an unset spacing can be held; the nullable value is passed straight to
        /// UnitManager in both directions.
        /// </summary>
        private double? spacing = DEFAULT_SPACING_SC;
        private OffsetDirection direction = OffsetDirection.OD_External;
        private OffsetCornerType cornerType = OffsetCornerType.OCT_Round;
        private OffsetSelectedOriginalLine lineHandling = OffsetSelectedOriginalLine.OSOL_Left;
        private bool onlyOuterEdge = true;

        private static OffsetSettingManager instance = new OffsetSettingManager();

        public static OffsetSettingManager Instance => instance;



        /// <summary>
        /// Private, so Instance is the only way to reach the settings.
        /// </summary>
        private OffsetSettingManager()
        {
        }



        public double? Spacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(spacing);
            }

            set
            {
                spacing = UnitManager.Instance.ConvertUnitToSC(value);
            }
        }

        public OffsetDirection Direction
        {
            get
            {
                return direction;
            }

            set
            {
                direction = value;
            }
        }

        public OffsetCornerType CornerType
        {
            get
            {
                return cornerType;
            }

            set
            {
                cornerType = value;
            }
        }

        public OffsetSelectedOriginalLine LineHandling
        {
            get
            {
                return lineHandling;
            }

            set
            {
                lineHandling = value;
            }
        }

        public bool OnlyOuterEdge
        {
            get
            {
                return onlyOuterEdge;
            }

            set
            {
                onlyOuterEdge = value;
            }
        }
    }
}
