using Foundation;

namespace RenveLor.Mac.Views.Cell
{
	partial class ControlItemController
	{
		[Outlet]
		RenveLor.Mac.Views.CustomControl.ImageWithCustomTooltipView imageWithCustomTooltip { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (imageWithCustomTooltip != null)
			{
				imageWithCustomTooltip.Dispose();
				imageWithCustomTooltip = null;
			}
		}
	}
}
