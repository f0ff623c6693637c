/*
 * Hosts a browser control that shows the account management page supplied by the view model. On
 * load it sizes the window to the screen, sets the user agent through urlmon, and opens the URL
 * with the auth headers. Each completed navigation passes its URL back to the view model's
 * LoadedCommand. Closing the window disposes the view model and then the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Runtime.InteropServices;

using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;

namespace RenveLor.Wpf.Views.Web
{
    /// <summary>
    /// AccountManagementWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AccountManagementWindow : Window
    {
        // どういうわけか URLMON_OPTION_USERAGENT が公開されていないので自分で定義する。
        const int URLMON_OPTION_USERAGENT = 0x10000001;

        // UAをセットする為のAPIを叩く
        [DllImport("urlmon.dll", CharSet = CharSet.Ansi)]
        private static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        public AccountManagementWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setupWindowSizeIfNeed();

            // Assumes DataContext is already this view model; otherwise the next line throws
            // before any navigation starts.
            AccountManagementDialogViewModel viewModel = this.DataContext as AccountManagementDialogViewModel;
            string url = viewModel.AccountManagementUrl;
            var headers = viewModel.AuthHeaderKeyAndValue;
            string ua = viewModel.UserAgentValue;

            // Built outside the try block, so a malformed URL throws here instead of being
            // swallowed.
            Uri accountUrl = new Uri(url);

            // これを叩くことによってグローバルな設定としてUAがセットされる（らしい）
            // なので、このウィンドウ又はアプリ起動中、ずっと有効になる。
            // ※ このアプリを使っている間は、是非もなしという事で。
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, ua, ua.Length, 0);

            // Navigation errors are ignored, which leaves the window open and empty.
            try
            {
                accountWebView.Navigate(accountUrl, "", null, headers);
            }
            catch(Exception)
            {
            }
        }


        private void accountWebView_Navigated(object sender, NavigationEventArgs e)
        {
            // Navigations that have no URI are skipped, so the command only ever receives a real
            // address.
            if (e.Uri == null) return;

            string resultString = e.Uri.AbsoluteUri;

            (DataContext as AccountManagementDialogViewModel).LoadedCommand.Execute(resultString);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            (DataContext as AccountManagementDialogViewModel)?.Dispose();
            this.DataContext = null;
            // Runs after the view model has been disposed and detached, so bindings no longer
            // point at it when the browser goes away.
            accountWebView?.Dispose();
        }

        private void setupWindowSizeIfNeed()
        {
            // windowよりもworkspaceの方が小さい(モニタの解像度が小さい)場合は、workspaceのサイズにwindowサイズをあわせる
            if (SystemParameters.WorkArea.Width < this.Width)
                this.Width = SystemParameters.WorkArea.Width;

            // For example, a 700-pixel-high work area shrinks an 800-pixel window to 700. Smaller
            // windows keep their size.
            if (SystemParameters.WorkArea.Height < this.Height)
                this.Height = SystemParameters.WorkArea.Height;
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
