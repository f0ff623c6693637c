/*
 * Maps each canvas mat type to a XAML resource path under Resources/Mat/ and supplies a fixed
 * modifier key combination. Twelve-inch variants share Mat_12.xaml, 24-inch variants share
 * Mat_24.xaml, and the DL6 and Mat2 types share Mat2.xaml.
 */
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.InputDevices;

namespace RenveLor.Wpf.Services {
	public class CanvasAreaService : ICanvasAreaService {
		public string GetCanvasMatImageName(CanvasMatType type) {
			string folderPath = "Resources/Mat/";

			switch (type) {
				case CanvasMatType.MatW12:
					return folderPath + "Mat_12.xaml";
				case CanvasMatType.MatW24:
					return folderPath + "Mat_24.xaml";

				// ScanNCutDL6向け新マット
				case CanvasMatType.ScanNCutDL6:
				case CanvasMatType.Mat2_1220_610:
				case CanvasMatType.Mat2_1220_1200:
				case CanvasMatType.Mat2_610_1200:
					return folderPath + "Mat2.xaml";

				// SPW対応 新12inchマット
				case CanvasMatType.Mat_W12:
				case CanvasMatType.Mat_W12_2:
				case CanvasMatType.Mat_W12_3:
				case CanvasMatType.Mat_W12_4:
				case CanvasMatType.Mat_W12_5:
				case CanvasMatType.Mat_W12_6:
					return folderPath + "Mat_12.xaml";

				// SPW対応 新24inchマット
				case CanvasMatType.Mat_W24:
				case CanvasMatType.Mat_W24_2:
				case CanvasMatType.Mat_W24_3:
				case CanvasMatType.Mat_W24_4:
					return folderPath + "Mat_24.xaml";
				
				// Any unlisted mat type falls back to the 12-inch resource, so a new enum value
				// still yields a path instead of failing.
				default:
					return folderPath + "Mat_12.xaml";
			}
		}

		public ModifierKeyCombination GetModifierKeyCombination() {
			// Each call builds a new instance with only the second of four flags set.
			return new ModifierKeyCombination(false, true, false, false);
		}
	}
}
