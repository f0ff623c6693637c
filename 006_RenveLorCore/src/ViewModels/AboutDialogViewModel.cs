/*
 * Supplies the About dialog's bound text and its close command. The title comes straight from the
 * string resources. The version text is rebuilt on each read by resolving the application
 * environment and URL services through CDI, so it shows the server number current at that moment.
 * Closing goes through the dialog service passed to the constructor, which the close command
 * calls.
 */
using System;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;


using TORMENEX.Core.Model;

using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Core.DisplayObjects;
using RenveLor.Resources.Strings;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// バージョン情報Dialog ViewModelクラスです。
    /// </summary>
    public class AboutDialogViewModel : MvxViewModel
    {
        private IBaseDialogService dialogService;
        
        private PropertyBindableCommand closeDialogCommand;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="service">下位Dialog Service</param>
        public AboutDialogViewModel(IBaseDialogService service)
        {
            this.dialogService = service;
        }

        /// <summary>
        /// Dialogタイトルを取得します。(read-only)
        /// </summary>
        public string DialogTitleLabel
        {
            get
            {
                return Resources.Strings.Resources.LABEL_ABOUT;
            }
        }

        /// <summary>
        /// バージョンを取得します。(read-only)
        /// </summary>
        public string VersionLabel
        {
            get
            {
                var appEnvServiec = CDI.Resolve<IApplicationEnvironmentService>();
                var verString = appEnvServiec.GetAppVersionString();
                var srvNo = CDI.Resolve<IURLService>().GetServerNo();
                if (srvNo == 0)
                {
                    return $"{Resources.Strings.Resources.LABEL_ABOUT_APP_NAME}{Environment.NewLine}{Resources.Strings.Resources.LABEL_VERSION} {verString}{Environment.NewLine}{Resources.Strings.Resources.LABEL_COPYRIGHT}{Environment.NewLine}{Utils.CommandUtil.PluginVersion}";
                }
                else
                {
                    return $"{Resources.Strings.Resources.LABEL_ABOUT_APP_NAME}{Environment.NewLine}{Resources.Strings.Resources.LABEL_VERSION} {verString} Test Version{Environment.NewLine}{Resources.Strings.Resources.LABEL_COPYRIGHT}{Environment.NewLine}{Utils.CommandUtil.PluginVersion}{Environment.NewLine}Svr#: {srvNo.ToString()}";
                }
            }
        }

        /// <summary>
        /// Dialogを閉じるイベントを取得します。(read-only)
        /// </summary>
        public PropertyBindableCommand CloseDialogCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance; its action only dismisses the dialog through the injected service.
                return this.closeDialogCommand ?? (this.closeDialogCommand = new PropertyBindableCommand(() =>
                {
                    this.dialogService.Dismiss();
                }));
            }
        }
    }
}
