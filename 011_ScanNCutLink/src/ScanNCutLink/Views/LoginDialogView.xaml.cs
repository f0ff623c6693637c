/*
 * Login window for the Canvas account. The constructor prefills the ID box and the
 * save-credentials checkbox from the stored application settings. The login button validates the
 * input and sends the ID, password and checkbox state to CanvasAccessUtil. It closes the dialog
 * with a true result only when that login succeeds. The remaining handlers hand help, account,
 * terms, web-page and proxy actions to LoginUtil.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using System;
using System.Windows;
using System.Windows.Input;

namespace RenveLor.Plugin.Wpf.Views
{
    /// <summary>
    /// LoginDialogView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginDialogView : Window
    {
        /// <summary>
        /// Set while a login request is being awaited, so clicks made during that wait are ignored.
        /// </summary>
        private bool loginProcessing = false;

        public LoginDialogView()
        {
            InitializeComponent();

            // An empty stored user leaves the ID box as the XAML defines it.
            if (!string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.CanvasUser))
            {
                this.textBoxID.Text = ApplicationSettingManager.Instance.Setting.CanvasUser;
            }

            this.CheckBoxSaveInfo.IsChecked = ApplicationSettingManager.Instance.Setting.SaveAuthInfo;
        }

        /// <summary>
        /// HideIcon is called here, once the native window exists, rather than in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            TORMENEX.Utils.WindowUtil.HideIcon(this);
        }

        private async void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            // 如果文本框没有输入用户名或密码
            if (LoginUtil.CheckInput(this.textBoxID.Text, this.passwordBoxPass.Password) == false)
            {
                return;
            }

            // Checked after input validation, so invalid input returns before the flag is read or
            // set.
            if (loginProcessing)
            {
                return;
            }

            loginProcessing = true;
            // A null checkbox state is passed as false.
            var result = await CanvasAccessUtil.LoginWithIdAndPassword(this.textBoxID.Text, this.passwordBoxPass.Password, this.CheckBoxSaveInfo.IsChecked.GetValueOrDefault());
            loginProcessing = false;
            // On a false result the dialog stays open for another try. Setting DialogResult to
            // true closes a window opened with ShowDialog and returns true to the caller.
            if (result)
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Each link label acts on mouse release and delegates to a LoginUtil helper without
        /// changing the dialog's state.
        /// </summary>
        private void labelForgotId_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LoginUtil.ShowForgotId();
        }

        private void labelForgotPassword_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LoginUtil.ShowForgotPassword();
        }

        private void labelNewAccount_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LoginUtil.ShowCreateAccount();
        }

        private void labelTermsConditions_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LoginUtil.ShowTermsOfService();
        }

        private void labelScanCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LoginUtil.ShowCanvasOnWeb();
        }

        private void buttonProxy_Click(object sender, RoutedEventArgs e)
        {
            LoginUtil.ShowProxyDialog();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the dialog to the foreground once it has loaded.
            Activate();
        }
    }
}
