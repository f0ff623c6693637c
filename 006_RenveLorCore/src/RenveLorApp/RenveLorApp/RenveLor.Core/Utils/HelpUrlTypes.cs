using RenveLor.Core.Models;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.Utils
{
    public enum HelpURLType
    {
        QRG,
        VideoTutorial,
        Support,
        Rhinestone,
        Sticker,
        EIT,
        RollFeeder,
        Perforating,
        PrintToCut,
		VBK
    }
}
