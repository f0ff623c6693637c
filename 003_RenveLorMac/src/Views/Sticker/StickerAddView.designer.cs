namespace RenveLor.Mac.Views.Sticker
{
    partial class StickerAddView
    {
        void ReleaseDesignerOutlets()
        {
        }
    }
}
