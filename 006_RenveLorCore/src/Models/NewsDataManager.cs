/*
 * Fetches a news list as JSON from a server, picks the first item that is unread and inside its
 * display period, and saves the IDs the user chose not to see again in an XML settings file. One
 * lazily created instance reads that file once in its constructor and blocks on the asynchronous
 * calls to do so. UpdateNewsData must succeed before CurrentDisplayId can return anything.
 * TryShowNewsDialog and UpdateReadIdList both go through CurrentDisplayId, so the ID marked read
 * is the one current at the moment of that call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CYROVIA;
using Newtonsoft.Json;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// お知らせ(news.json)の取得と、表示済みお知らせIDの保存
    /// </summary>
    public class NewsDataManager
    {
        private static readonly string settingFileName = "NewsSetting.xml";

        private static NewsDataManager instance;

        public static NewsDataManager Instance
        {
            // Created on first access, which is also when the settings file is read.
            get { return instance ?? (instance = new NewsDataManager()); }
        }

        public class NewsSetting
        {
            public List<string> ReadIdList { get; set; }

            public NewsSetting()
            {
                ReadIdList = new List<string>();
            }
        }

        private string settingFilePath
        {
            // Recomputed on every access from the directory the environment service reports, with
            // NewsSetting.xml appended.
            get { return Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath(), settingFileName); }
        }

        /// <summary>
        /// Last parsed server response. It is null until UpdateNewsData succeeds and is reset to
        /// null when a success body is not valid JSON, but a failed request leaves it unchanged.
        /// </summary>
        private NewsData newsData;

        public NewsSetting Setting { get; private set; }

        private NewsDataManager()
        {
            if (this.settingFilePath.FileExistsAsync().Result)
            {
                // Any exception while reading an existing file falls back to an empty setting, so
                // a damaged file gives an empty read list instead of an exception from Instance.
                try
                {
                    Setting = CDI.Resolve<IXmlSerializeService>().DeserializeAsync<NewsSetting>(this.settingFilePath).Result;
                }
                catch
                {
                    Setting = new NewsSetting();
                }
            }
            else
            {
                Setting = new NewsSetting();
            }
        }

        /// <summary>
        /// 表示するお知らせのID（掲載期間内で未読のもの）。なければnull。
        /// </summary>
        public string CurrentDisplayId
        {
            get
            {
                if (newsData?.News == null)
                {
                    return null;
                }
                var now = DateTime.Now;
                // Keeps server order and returns the first item that is not in ReadIdList and is
                // in its period; for example, items A (already read) and B (in period) yield B.
                return newsData.News.Where(item => !Setting.ReadIdList.Contains(item.Id) && isInPeriod(item, now))
                    .Select(item => item.Id).FirstOrDefault();
            }
        }

        private static bool isInPeriod(NewsData.NewsItem item, DateTime now)
        {
            DateTime start, end;
            // A missing or unparseable Start or End leaves that side open, and both bounds are
            // inclusive. The strings are parsed with the invariant culture and compared directly
            // with local time.
            return (!DateTime.TryParse(item.Start, CultureInfo.InvariantCulture, DateTimeStyles.None, out start) || start <= now)
                && (!DateTime.TryParse(item.End, CultureInfo.InvariantCulture, DateTimeStyles.None, out end) || now <= end);
        }

        /// <summary>
        /// サーバーからお知らせ一覧を取得します
        /// </summary>
        public async Task UpdateNewsData()
        {
            var ret = await HttpClientService.Instance.GetString(URLUtil.GetNewsDataURL());
            if (ret.Item1 == HttpErrorKind.HEK_SUCCESS)
            {
                try
                {
                    newsData = JsonConvert.DeserializeObject<NewsData>(ret.Item2);
                }
                catch (JsonException)
                {
                    newsData = null;
                }
            }
        }

        /// <summary>
        /// 表示するお知らせがあればお知らせダイアログを出します
        /// </summary>
        public void TryShowNewsDialog()
        {
            if (CurrentDisplayId != null)
            {
                CDI.Resolve<ILoginService>().ShowNewsDialog();
            }
        }

        /// <summary>
        /// 「次回は表示しない」なら表示中のお知らせを既読にして保存します
        /// </summary>
        public void UpdateReadIdList(bool nextNotDisplay)
        {
            var id = CurrentDisplayId;
            // Nothing is stored when the option is off or no item is current. The current ID
            // cannot already be in the list, because CurrentDisplayId excludes read IDs, so the
            // list gains no duplicates; the whole setting is then written synchronously.
            if (!nextNotDisplay || id == null)
            {
                return;
            }
            Setting.ReadIdList.Add(id);
            CDI.Resolve<IXmlSerializeService>().SerializeAsync(this.settingFilePath, Setting).Wait();
        }
    }
}
