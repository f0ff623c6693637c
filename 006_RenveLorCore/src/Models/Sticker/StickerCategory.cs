namespace RenveLor.Core.Models.Sticker
{
    /// <summary>Category of stickers</summary>
    public enum StickerCategory
    {
        ///<summary>Frame (***z)</summary>
        Frame = 0,
        ///<summary>One point (***y)</summary>
        OnePoint = 1,
        ///<summary>Border (***x)</summary>
        Border = 2,
        ///<summary>Others</summary>
        Other = 3,
    }
}
