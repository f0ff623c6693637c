/*
 * Backs the content-catalog web dialog. It builds the catalog URL, an Authorization bearer header
 * line and a user-agent string for the view's browser, then reacts to the URLs the browser reports
 * through LoadedCommand. A URL is classified by the first marker found in a fixed order, and a
 * regular expression extracts the key after that marker. The key then either downloads SVG content
 * into the target canvas, downloads recipe data, or, after an OK confirmation, opens a decoded URL
 * in the system browser. ClosingWindowCommand raises OnClose so the owner learns that the dialog
 * was closed.
 */
using TORMENEX.Core.Command;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveLor.Core.ViewModels
{
    public class ContentsCatalogDialogViewModel : MvxViewModel
    {
        /// <summary>
        /// None marks URLs with no recognised marker; LoadedCommand ignores them.
        /// </summary>
        private enum LinkType {None, Download, PDF, Disney, External };
        private IMessageDialogService messageDialogService;
        private IGoogleAnalyticsService gaService;

        private PropertyBindableCommand<string> loadedCommand;
        private PropertyBindableCommand closingWindowCommand;

        /// <summary>
        /// 対象キャンパス
        /// </summary>
        public CanvasViewModel CanvasViewModel
        {
            get;
            private set;
        }
        /// <summary>
        /// The leading greedy .* means the key is taken after the last occurrence of the marker and
        /// runs to the end of the string; for example, "page#pdf#abc" yields "abc".
        /// </summary>
        private const string DownloadKeyExpression = ".*#download#(?<key>.*)$";
        private const string PDFKeyExpression = ".*#pdf#(?<key>.*)$";
        private const string ExternalKeyExpression = ".*#external#(?<key>.*)$";
        private const string DisneyKeyExpression = ".*#disney#(?<key>.*)$";

        /// <summary>
        /// ダイアログのWindow閉じた通知用のイベント
        /// </summary>
        public event Action OnClose;

        public ContentsCatalogDialogViewModel(CanvasViewModel viewModel)
        {
            CanvasViewModel = viewModel;
            messageDialogService = CDI.Resolve<IMessageDialogService>();
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
            ContentsListUrl = URLUtil.GetContentsCatalogURL();
            // Preformatted as "Authorization: Bearer " plus the access code plus CRLF.
            AuthHeaderKeyAndValue = string.Format("Authorization: Bearer {0}\r\n", CanvasAccessUtil.AccessCode);
            UserAgentValue = HttpClientService.Instance.makeCanvasUserAgent();
        }

        public string ContentsListUrl = "";

        public string AuthHeaderKeyAndValue = "";

        public string UserAgentValue = "";

        public void Dispose()
        {

        }

        #region PropertyBindableCommand
        /// <summary>
        /// Webブラウザロード完了時に加工ファイルをロードする
        /// </summary>
        public PropertyBindableCommand<string> LoadedCommand
        {
            get
            {
                return loadedCommand ?? (loadedCommand = new PropertyBindableCommand<string>((url) =>
                {
                    // Markers are checked in a fixed order, so a URL containing both "#download#"
                    // and "#pdf#" is treated as a download.
                    if (!string.IsNullOrEmpty(url))
                    {
                        LinkType linkType = LinkType.None;
                        if (url.Contains("#download#"))
                        {
                            linkType = LinkType.Download;
                        }
                        else if (url.Contains("#pdf#"))
                        {
                            linkType = LinkType.PDF;
                        }
                        else if (url.Contains("#disney#"))
                        {
                            linkType = LinkType.Disney;
                        }
                        else if (url.Contains("#external#"))
                        {
                            linkType = LinkType.External;
                        }

                        if (linkType == LinkType.None)
                        {
                            return;
                        }

                        string matchesKey = getMatchesKey(url, linkType);
                        // An empty key, such as "x#download#" with nothing after the marker, also
                        // stops processing.
                        if (string.IsNullOrEmpty(matchesKey))
                        {
                            return;
                        }

                        switch (linkType)
                        {
                            case LinkType.Download:
                                // Loads into the canvas passed to the constructor.
                                FcmManager.Instance.DownloadAndLoadSVG(CanvasViewModel.CanvasManager, matchesKey);
                                break;
                            case LinkType.PDF:
                                FcmManager.Instance.DownloadRecipeData(matchesKey);
                                break;
                            case LinkType.Disney:
                            // Both browser link types share one handler; only the dialog body text
                            // differs.
                            case LinkType.External:
                                launchExternalBrowser(matchesKey, linkType);
                                break;
                            default:
                                break;
                        }

                    }
                }));
            }
        }

        /// <summary>
        /// Selects the pattern for the link type; LoadedCommand never calls this with None.
        /// </summary>
        private string getMatchesKey(string original, LinkType type)
        {
            string expression = "";
            switch (type)
            {
                case LinkType.Download:
                    expression = DownloadKeyExpression;
                    break;
                case LinkType.PDF:
                    expression = PDFKeyExpression;
                    break;
                case LinkType.Disney:
                    expression = DisneyKeyExpression;
                    break;
                case LinkType.External:
                    expression = ExternalKeyExpression;
                    break;
            }

            return getMatchesKey(original, expression);
        }

        private string getMatchesKey(string original, string expression)
        {
            // A new Regex is built on each call; on no match an empty string is returned, which
            // callers treat as no key.
            Regex exp = new Regex(expression);
            Match match = exp.Match(original);
            if (match.Success)
            {
                return match.Groups["key"].Value;
            }
            return "";
        }

        private void launchExternalBrowser(string encodeUrl, LinkType type)
        {
            // The key is still encoded here; it is decoded, and the browser opened, only when the
            // OK button is pressed.
            string bodyStr = type == LinkType.Disney ? Resources.Strings.Resources.MESSAGE_BODY_EXTERNAL_BROWSER_DISNEY : Resources.Strings.Resources.MESSAGE_BODY_EXTERNAL_BROWSER_COMMON;
            CDI.Resolve<IMessageDialogService>().Show(new MessageData(MessageDialogType.Information, Resources.Strings.Resources.MESSAGE_TITLE_EXTERNAL_BROWSER_COMMON, bodyStr, new List<MessageDialogButton>()
                {
                    new MessageDialogButton(Resources.Strings.Resources.BUTTON_TITLE_OK, () =>
                    {
                        var decodeUrl = CDI.Resolve<IURLService>().DecodeUriString(encodeUrl);
                        CDI.Resolve<IApplicationEnvironmentService>().ShowURL(decodeUrl);
                    }, ButtonStyle.Postive)
                }));
        }

        /// <summary>
        /// Webブラウザダイアログが閉じられた時の処理
        /// </summary>
        public PropertyBindableCommand ClosingWindowCommand
        {
            get
            {
                return closingWindowCommand ?? (closingWindowCommand = new PropertyBindableCommand(() =>
                {
                    // Only forwards the close notification; no state is reset here.
                    OnClose?.Invoke();
                }));
            }
        }
        #endregion
    }
}
