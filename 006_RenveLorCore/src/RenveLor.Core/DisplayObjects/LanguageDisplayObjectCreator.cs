/*
 * Labels a culture name with the localized name of its language, picked from the culture's first
 * two characters. Only nine language prefixes are known.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using System;
using System.Linq;

namespace RenveLor.Core.DisplayObjects
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class LanguageDisplayObjectCreator<T>: PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            var culture = this.Cast<string>(modelValue);
            // Two characters decide the language, so "pt-BR" and "pt-PT" both give the Portuguese
            // label; the match is case-sensitive, and a string shorter than two characters makes
            // Substring throw.
            var lan = culture.Substring(0, 2);
            switch (lan)
            {
                case "de":
                    return Resources.LABEL_LANGUAGE_GERMAN;
                case "fr":
                    return Resources.LABEL_LANGUAGE_FRENCH;
                case "nl":
                    return Resources.LABEL_LANGUAGE_DUTCH;
                case "it":
                    return Resources.LABEL_LANGUAGE_ITALIAN;
                case "ja":
                    return Resources.LABEL_LANGUAGE_JAPANESE;
                case "es":
                    return Resources.LABEL_LANGUAGE_SPANISH;
                case "pt":
                    return Resources.LABEL_LANGUAGE_PORTUGEUES;
                case "ru":
                    return Resources.LABEL_LANGUAGE_RUSSIAN;
                case "en":
                    return Resources.LABEL_LANGUAGE_ENGLISH;
                default:
                    // Prefixes outside the nine listed throw instead of falling back, so every
                    // culture given to this creator must start with one of them.
                    throw new NotImplementedException();
            }
        }
    }
}
