/*
 * Defines the help link kinds as ten distinct enum values, numbered 0 to 9 in order, plus alias
 * names that reuse those values.
 */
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
		VBK,

        /// <summary>
        /// Aliases add no new values, so QuickRefGuide equals QRG (0) and Help equals VideoTutorial
        /// (1), and ToString on a shared value may give either name.
        /// </summary>
        QuickRefGuide = QRG, QuickRefGuide_Rhinestone = Rhinestone, QuickRefGuide_Sticker = Sticker, QuickRefGuide_EIT = EIT, QuickRefGuide_RollFeeder = RollFeeder,
        QuickRefGuide_Perforating = Perforating, QuickRefGuide_PrintToCut = PrintToCut, QuickRefGuide_VBK = VBK, Help = VideoTutorial, NBAndroidAppSupport = Support,
    }
}
