/*
 * Supplies the news dialog with its page URL and user agent. When the dialog closes, it updates
 * the read-ID list with the "don't show next time" choice.
 */
using RenveLor.Core.Models;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Utils;
using RenveLor.Core.Services;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public class NewsDialogViewModel : MvxViewModel
    {
        public string NewsUrl = "";
        public string UserAgentValue = "";

        public NewsDialogViewModel()
        {
            // Both values are taken once, here, so a later change to the current news Id does not
            // change NewsUrl.
            NewsUrl = URLUtil.GetNewsViewURL();
            UserAgentValue = HttpClientService.Instance.makeCanvasUserAgent();
        }

        /// <summary>
        /// 次回は表示しないかどうか
        /// </summary>
        public bool NextNotDisplay { get; set; }

        /// <summary>
        /// ダイアログが閉じられる直前
        /// </summary>
        private PropertyBindableCommand closingWindowCommand;
        public PropertyBindableCommand ClosingWindowCommand
        {
            get
            {
                // The command is created on first read and then cached. Running it passes the
                // current NextNotDisplay value to NewsDataManager.UpdateReadIdList.
                return closingWindowCommand = closingWindowCommand ??
                    new PropertyBindableCommand(() => {
                        // 表示済みIDリスト更新
                        NewsDataManager.Instance.UpdateReadIdList(NextNotDisplay);
                        
                    });
            }
        }
    }
}
