/*
 * Builds the language picker from LanguageManager.LanguageList and names each entry with the
 * localized label for its two-letter language prefix.
 */
using System;
using System.Collections.ObjectModel;

using TORMENEX.Core.DisplayObject;

using RenveLor.Core.Models;

using RenveLor.Resources.Strings;

namespace RenveLor.Core.DisplayObjects
{
    public class LanguageDisplayObjectCreator : PropertyDisplayObjectCreator<string>
    {

        protected override string GetDisplayName(string modelValue)
        {
            // Only the first two characters are matched, so "fr-FR" and "fr" both yield the French
            // label; a null value, or one shorter than two characters, throws before the switch is
            // reached.
            var lanCode = modelValue.Substring (0, 2);
            switch (lanCode) {
                case "de":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_GERMAN;
                
                case "fr":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_FRENCH;
                
                case "nl":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_DUTCH;
                
                case "it":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_ITALIAN;

                case "ja":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_JAPANESE;
                
                case "es":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_SPANISH;
                
                case "pt":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_PORTUGEUES;

                case "ru":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_RUSSIAN;

                case "en":
                    return Resources.Strings.Resources.LABEL_LANGUAGE_ENGLISH;

                // A prefix outside the nine listed codes throws NotSupportedException, so any list
                // entry whose name is requested must start with one of them.
                default:
                    throw new NotSupportedException();
            }
        }

        public override ObservableCollection<PropertyDisplayObject<string>> CreatePropertyObservableCollection()
        {
            return base.CreatePropertyObservableCollection(LanguageManager.LanguageList);
        }

    }
}
