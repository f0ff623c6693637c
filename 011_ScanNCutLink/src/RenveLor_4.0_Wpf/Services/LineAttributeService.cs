/*
 * Maps each cut or draw line type to a localized display name and to a pack URI for its XAML icon.
 */
using RenveLor.Core.Services;
using static ScanCanvas.Figure.LineProperty;
using System.Collections.Generic;
using CS = RenveLor.Resources.Strings;

namespace RenveLor.Wpf.Services
{
    public class LineAttributeService : ILineAttributeService
    {
        /// <summary>
        /// The table is rebuilt on every call. Only the five listed types are present, so any other
        /// CutDrawType value makes the indexer throw KeyNotFoundException.
        /// </summary>
        public string GetDisplayName(CutDrawType type)
        {
            var dict = new Dictionary<CutDrawType, string>
            {
                { CutDrawType.Cut, CS.Resources.LINE_ATTRIBUTE_CUT },
                { CutDrawType.Draw, CS.Resources.LINE_ATTRIBUTE_DRAW },
                { CutDrawType.Emboss, CS.Resources.LINE_ATTRIBUTE_EMBOSS },
                { CutDrawType.Foil, CS.Resources.LINE_ATTRIBUTE_FOIL },
                { CutDrawType.Pierce, CS.Resources.LINE_ATTRIBUTE_PIERCE },
            };
            return dict[type];
        }

        /// <summary>
        /// Draw, Emboss and Foil share the same icon. Cut and Pierce each have their own icon. An
        /// unlisted type throws, as in GetDisplayName.
        /// </summary>
        public string GetImagePath(CutDrawType type)
        {
            var dict = new Dictionary<CutDrawType, string>
            {
                { CutDrawType.Cut, "pack://application:,,,/Resources/Image/Common/ic_cut.xaml" },
                { CutDrawType.Draw, "pack://application:,,,/Resources/Image/Common/ic_draw.xaml" },
                { CutDrawType.Emboss, "pack://application:,,,/Resources/Image/Common/ic_draw.xaml" },
                { CutDrawType.Foil, "pack://application:,,,/Resources/Image/Common/ic_draw.xaml" },
                { CutDrawType.Pierce, "pack://application:,,,/Resources/Image/Common/ic_pierce.xaml" },
            };
            return dict[type];
        }
    }
}
