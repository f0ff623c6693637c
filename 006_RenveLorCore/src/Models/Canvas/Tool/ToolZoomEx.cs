/*
 * Zoom tool whose per-click factor doubles or halves the canvas zoom, chosen by which mouse button
 * is down, with the step clamped so ScalePercent times the factor stays within the limits given at
 * construction. Each factor computation also sends an analytics event.
 */
using ScanCanvas;
using ScanCanvas.Tool;
using RenveLor.Core.Services;

namespace RenveLor.Core.Models.Canvas.Tool
{
	public class ToolZoomEx : ToolZoom
	{
        private double zoomMaxValue;
        private double zoomMinValue;
        private IManager manager;

        private IGoogleAnalyticsService gaService;

        /// <summary>
        /// Step factor: 2 for zooming in, and its reciprocal 0.5 for zooming out.
        /// </summary>
        private double defaultZoomScale = 2;

		public ToolZoomEx(IManager manager, double zoomMaxValue, double zoomMinValue)
            : base(manager.ToolManager)
		{
            this.gaService = CDI.Resolve<IGoogleAnalyticsService>();
            this.zoomMaxValue = zoomMaxValue;
            this.zoomMinValue = zoomMinValue;
            this.manager = manager;
        }

        protected override void DoMouseLUp()
        {
			base.DoMouseLUp();
        }

        /// <summary>
        /// Yields 1, a factor that leaves the scale unchanged, when neither the left button nor
        /// either right-button state is active.
        /// </summary>
        protected override double ZoomDelta
        {
            get
            {
                // Each read of this property in a button-down state calls a Get…Scale method and
                // so records one analytics event.
                if (InputDeviceStatus == InputDeviceStatuses.MouseLDown)
                {
                    return GetZoomInScale();
                }

                //Mouse R Down 
                if (InputDeviceStatus == InputDeviceStatuses.MouseR1Down ||
                    InputDeviceStatus == InputDeviceStatuses.MouseR2Down)
                {
                    return GetZoomOutScale();
                }
                return 1;
            }

        }

        /// <summary>
        /// 拡大縮小値計算
        /// </summary>
        /// <returns></returns>
        public double GetZoomInScale()
        {
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomIn, "", 1);
            //拡大縮小率
            double scale = defaultZoomScale;

            //現在のパーセント * Scaleが200%
            //ズームの最大値自体が百分率だからCanvasの現在のパーセントを乗する
            if (zoomMaxValue < this.manager.CanvasManager.ScalePercent * scale)
            {
                // Example: ScalePercent 300 and zoomMaxValue 400 give 300 * 2 = 600 > 400, so
                // scale becomes 400 / 300 ≈ 1.33 and the zoom lands on 400.
                scale = zoomMaxValue / this.manager.CanvasManager.ScalePercent;
            }
            return scale;
        }

        /// <summary>
        /// 拡大縮小値計算
        /// </summary>
        /// <returns></returns>
        public double GetZoomOutScale()
        {
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomOut, "", 1);
            //拡大縮小率
            double scale = 1 / defaultZoomScale;
            //現在のパーセント * Scaleが50%
            //ズームの最小値自体が百分率だからCanvasの現在のパーセントを乗する
            if (zoomMinValue > this.manager.CanvasManager.ScalePercent * scale)
            {
                // Example: ScalePercent 30 and zoomMinValue 25 give 30 * 0.5 = 15 < 25, so scale
                // becomes 25 / 30 ≈ 0.83 and the zoom lands on 25.
                scale = zoomMinValue / this.manager.CanvasManager.ScalePercent;
            }
            return scale;
        }
    }
}
