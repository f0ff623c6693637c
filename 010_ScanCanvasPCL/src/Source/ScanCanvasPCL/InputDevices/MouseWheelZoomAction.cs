using ScanCanvas.Structures;

namespace ScanCanvas.InputDevices
{
	public interface MouseWheelZoomAction
	{
		/// <summary>
		/// gets ZoomScale in percent.
		/// </summary>
		double ScalePercent { get; }

		/// <summary>
		/// gets amount for scroll after size changed, relative to current position.
		/// Set above zero value for scrolling canvas to right and bottom.
		/// </summary>
		DoubleSize ScrollSize { get; }

		/// <summary>
		/// Gets a value indicating whether this instance can zoom.
		/// </summary>
		bool CanZoom { get; }

		/// <summary>
		/// Changes the scale.
		/// </summary>
		/// <returns><c>true</c>, if scale was changed, <c>false</c> otherwise.</returns>
		bool ChangeScale();
	}
}
