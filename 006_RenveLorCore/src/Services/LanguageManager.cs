/*
 * Decides and applies the UI language. On first run, when the stored Language is empty,
 * InitLanguageSettingAsync picks the current culture if its two-letter prefix is in LanguageList,
 * else "en", and saves it. It then applies the stored culture to the resource strings and to the
 * application environment service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    public static class LanguageManager
    {
        public static List<string> LanguageList { get; private set; } = new List<string>()
            {
            "en","de","fr","nl","it","ja","es","pt","ru"
            };

        static string defaultLanguage = "en";

        public static async Task InitLanguageSettingAsync()
        {
            // An empty string marks a first run. The full culture name is stored, so a system
            // culture of "fr-CA" passes the "fr" check and "fr-CA" is saved.
            if (ApplicationSettingManager.Instance.Setting.Language == "")
            {
                //初回起動時
                if (LanguageManager.LanguageList.Contains(CultureInfo.CurrentCulture.Name.Substring(0,2)))
                {
                    //システムとして採用しているカルチャー情報から言語設定が可能
                    ApplicationSettingManager.Instance.Setting.Language = CultureInfo.CurrentCulture.Name;
                }
                else
                {
                    //システムとして採用しているカルチャー情報から言語設定が不可能のため、システム設定で英語を設定する。
                    ApplicationSettingManager.Instance.Setting.Language = defaultLanguage; //システムのデフォルトは英語とする。
                }

                //保存する
                await ApplicationSettingManager.Instance.SaveSettingAsync();
            }

            //オンパレの言語情報
            CultureInfo culture = new CultureInfo(ApplicationSettingManager.Instance.Setting.Language);
            RenveLor.Resources.Strings.Resources.Culture = culture;

            //アプリケーションでの言語設定
            CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(culture);
        }

        /// <summary>
        /// Only stores and saves the value; the resource and application cultures are applied by
        /// InitLanguageSettingAsync alone. The save runs on a task that is not awaited, so its
        /// result is not observed.
        /// </summary>
        public static void SetLanguage(string language)
        {
            ApplicationSettingManager.Instance.Setting.Language = language;

            Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync().ConfigureAwait(false));
        }

        public static string GetCurrentLanguage()
        {
            // A stored "ja-JP" gives "ja".
            return ApplicationSettingManager.Instance.Setting.Language.Substring(0,2);
        }

    }
}
