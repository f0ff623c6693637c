/*
 * Maps each line type to the label and icon name shown for it, rebuilding a five-entry dictionary
 * on every call and looking the requested type up in it.
 */
using System.Collections.Generic;
using RenveLor.Core.Services;
using ScanCanvas.Figure.LineProperty;
using RenveLor.Resources.Strings;
using Foundation;
using AppKit;
using MvvmCross.Platform;
using RenveLor.Core;
namespace RenveLor.Mac.Services
{
    public class LineAttributeService : ILineAttributeService
    {
        public string GetDisplayName(CutDrawType type)
        {
            var lineDisplayNameDictionary = new Dictionary<CutDrawType, string>();
            lineDisplayNameDictionary.Add(CutDrawType.Cut, Resources.LINE_ATTRIBUTE_CUT);
            lineDisplayNameDictionary.Add(CutDrawType.Draw, Resources.LINE_ATTRIBUTE_DRAW);
            // Emboss and Foil take literal English labels, while the other three come from the
            // localized string resources.
            lineDisplayNameDictionary.Add(CutDrawType.Emboss, "Emboss");
            lineDisplayNameDictionary.Add(CutDrawType.Foil, "Foil");
            lineDisplayNameDictionary.Add(CutDrawType.Pierce, Resources.LINE_ATTRIBUTE_PIERCE);
            // A type outside the five added keys makes the indexer throw KeyNotFoundException
            // instead of returning null.
            return lineDisplayNameDictionary[type];
        }

        public string GetImagePath(CutDrawType type)
        {
            var lineImagePathDictionary = new Dictionary<CutDrawType,string>();
            lineImagePathDictionary.Add(CutDrawType.Cut, "ic_cut");
            lineImagePathDictionary.Add(CutDrawType.Draw, "ic_draw");
            // Emboss and Foil reuse the Draw icon name, so the three types share one image.
            lineImagePathDictionary.Add(CutDrawType.Emboss, "ic_draw");
            lineImagePathDictionary.Add(CutDrawType.Foil, "ic_draw");
            lineImagePathDictionary.Add(CutDrawType.Pierce, "ic_pierce");

            return lineImagePathDictionary[type];
        }
    }
}
