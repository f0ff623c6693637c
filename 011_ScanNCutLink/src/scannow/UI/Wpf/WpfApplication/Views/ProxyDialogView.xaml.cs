/*
 * Lets the user view and change the proxy mode, address, port and credentials. On load it fills
 * the controls from the saved setting held by ProxySettingManager, decrypting the stored password.
 * On OK it checks the manual fields, then hands the values to three places in this order: the
 * setting manager with an encrypted password, its save, and the HTTP client with the plain
 * password. Each path reports an analytics event, and DialogResult tells the caller whether the
 * settings were applied.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TORMENEX;
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// ProxyDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ProxyDialogView : Window
    {
        /// <summary>
        /// Resolved once in the constructor and used for both directions, so the encrypt call on OK
        /// and the decrypt call on load go through the same service.
        /// </summary>
        private IProtectedDataService protectService;

        public ProxyDialogView()
        {
            InitializeComponent();
            protectService = CDI.Resolve<IProtectedDataService>();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            TORMENEX.Utils.WindowUtil.HideIcon(this);
        }

        /// <summary>
        /// Maps the radio buttons to a mode in the order Direct, Auto, Manual, and falls back to
        /// Auto when none is checked.
        /// </summary>
        private ProxyMode getSelectedType()
        {
            if(radioButtonNo.IsChecked.GetValueOrDefault())
                return ProxyMode.Direct;
            else if(radioButtonAuto.IsChecked.GetValueOrDefault())
                return ProxyMode.Auto;
            else if(radioButtonManual.IsChecked.GetValueOrDefault())
                return ProxyMode.Manual;

            return ProxyMode.Auto;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            var ga = CDI.Resolve<IGoogleAnalyticsService>();

            // Address and port are required only in Manual mode, and the check stops before any
            // setting is changed.
            if(radioButtonManual.IsChecked != null && radioButtonManual.IsChecked.Value)
            {
                if(String.IsNullOrEmpty(this.textBoxAddress.Text) ||
                   String.IsNullOrEmpty(this.textBoxPort.Text))
                {
                    ga.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Proxy, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.ProxyNeedInput.ToString(), 1);
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.ProxyNeedInput);
                    return;
                }
            }

            int port;
            // When the parse fails, port is left at 0, and in the other modes that 0 is still
            // passed on below.
            bool succeed = int.TryParse(this.textBoxPort.Text, out port);

            if(this.radioButtonManual.IsChecked.GetValueOrDefault())
            {
                // Accepts 0 through 65535. For example, "70000" parses but is rejected, and "abc"
                // fails the parse.
                if(port < 0 || 65535 < port || !succeed)
                {
                    ga.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Proxy, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.ProxyOutOfRange.ToString(), 1);
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.ProxyOutOfRange);
                    return;
                }
            }

            ProxyMode proxyMode = getSelectedType();
            ga.TrackEvent(GoogleAnalyticsConsts.GAAction_ProxySetting, GoogleAnalyticsConsts.GAAction_Proxy, proxyMode.GetProxyKind(), 1);

            // The password is stored encrypted, with the user name as extra input. Window_Loaded
            // decrypts it with the stored user, so the two must be kept together.
            ProxySettingManager.Instance.SetSetting(proxyMode, this.textBoxAddress.Text, port,
                                                    this.textBoxUser.Text, protectService.GetEncryptedString(ProtectedDataType.Proxy,
                                                                                                             this.passwordBoxPass.Password,
                                                                                                             this.textBoxUser.Text));
            ProxySettingManager.Instance.SaveSettingAsync();

            // The live HTTP client receives the plain password. The mode is read again from the
            // unchanged radio buttons, so it equals proxyMode.
            HttpClientService.Instance.SetProxyInformation(new ProxyInformation()
                                                           {
                                                               Mode = getSelectedType(),
                                                               Address = this.textBoxAddress.Text,
                                                               Port = port,
                                                               User = this.textBoxUser.Text,
                                                               Password = this.passwordBoxPass.Password
                                                           });

            // Setting DialogResult closes the dialog when it was opened modally.
            this.DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Any mode other than the three known ones shows as Auto, which matches the fallback in
        /// getSelectedType.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            switch(ProxySettingManager.Instance.Setting.ProxyType)
            {
                case ProxyMode.Auto:
                    this.radioButtonAuto.IsChecked = true;
                    break;
                case ProxyMode.Direct:
                    this.radioButtonNo.IsChecked = true;
                    break;
                case ProxyMode.Manual:
                    this.radioButtonManual.IsChecked = true;
                    break;
                default:
                    this.radioButtonAuto.IsChecked = true;
                    break;
            }

            this.textBoxAddress.Text = ProxySettingManager.Instance.Setting.ProxyAddress;
            this.textBoxPort.Text = ProxySettingManager.Instance.Setting.ProxyPort.ToString();
            this.textBoxUser.Text = ProxySettingManager.Instance.Setting.ProxyUser;

            // Decrypts only when a password was saved, so an empty stored value leaves the box
            // blank.
            if(!String.IsNullOrEmpty(ProxySettingManager.Instance.Setting.ProxyPassword))
            {
                passwordBoxPass.Password = protectService.GetDecryptedString(ProtectedDataType.Proxy,
                                                                             ProxySettingManager.Instance.Setting.ProxyPassword,
                                                                             ProxySettingManager.Instance.Setting.ProxyUser);
            }
        }

        /// <summary>
        /// Greys out the address, port and credential panel unless Manual is checked.
        /// </summary>
        private void radioButtonChanged(object sender, RoutedEventArgs e)
        {
            panelManual.IsEnabled = this.radioButtonManual.IsChecked.GetValueOrDefault();
        }
    }
}
