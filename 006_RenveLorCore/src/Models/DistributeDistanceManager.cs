/*
 * Holds one process-wide distribute distance. It is stored internally in SC units and is read and
 * written in the unit that UnitManager converts to and from, so callers never see the SC value
 * directly.
 */
using RenveLor.Core.Utils;

namespace RenveLor.Core.Models
{
    class DistributeDistanceManager
    {
        private static DistributeDistanceManager instance = new DistributeDistanceManager();
        /// <summary>
        /// Default value in SC units, which is the unit the backing field stores.
        /// </summary>
        private const double DEFAULT_DISTRIBUTE_DISTANCE_SC = 2540.0;

        private double? distributeDistance;

        /// <summary>
        /// Gets singleton instance of DistributeDistanceManager class.
        /// </summary>
        public static DistributeDistanceManager Instance
        {
            get
            {
                return instance;
            }
        }

        private DistributeDistanceManager()
        {
            this.distributeDistance = DEFAULT_DISTRIBUTE_DISTANCE_SC;
        }

        public double? DistributeDistance
        {
            get
            {
                // Converts on every read, so the stored SC value is the only source of the
                // distance.
                return UnitManager.Instance.ConvertUnitFromSC(this.distributeDistance);
            }
            set
            {
                this.distributeDistance = UnitManager.Instance.ConvertUnitToSC(value);
            }
        }
    }
}
