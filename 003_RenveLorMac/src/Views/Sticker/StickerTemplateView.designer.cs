namespace RenveLor.Mac.Views.Sticker
{
	partial class StickerTemplateView
	{
		void ReleaseDesignerOutlets()
		{
		}
	}
}
