/*
 * Holds the DXF unit and the Numer/Denom ratio in one lazily created shared instance, so values
 * set through one dialog are still there the next time.
 */
using ScanCanvas;
using ScanCanvas.Geometry;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.Models
{
    class DxfSettingManager
	{
		static DxfSettingManager instance;
		public static DxfSettingManager Instance
		{
			get
			{
                // The first access creates the instance, and later accesses return that same
                // object.
                var wkInstance = instance ?? new DxfSettingManager();
                instance = wkInstance;
                return wkInstance;
			}
		}

		DxfSettingManager()
		{
            // Defaults to the base unit of UnitManager and a 1/1 ratio.
            this.Unit = UnitManager.Instance.BaseUnit;
            this.Numer = 1;
            this.Denom = 1;
		}

        public Unit Unit{ get; set; }
        public double Numer { get; set; }
        public double Denom { get; set; }
	}
}
