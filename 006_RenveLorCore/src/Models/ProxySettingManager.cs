/*
 * Loads, holds and saves the proxy configuration as ProxySetting.xml inside the folder reported by
 * IApplicationEnvironmentService. The constructor reads the file by blocking on the async
 * existence check and deserialization. It falls back to defaults when the file is absent or
 * reading throws. SetSetting only changes the in-memory ProxySetting, and SaveSettingAsync must be
 * called to write it; that call blocks until the serializer finishes.
 */
using CYROVIA;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace RenveLor.Core.Models
{
    public class ProxySettingManager
    {
        /// <summary>
        /// 設定ファイル名
        /// </summary>
        private static readonly string settingFileName = "ProxySetting.xml";

        /// <summary>
        /// 設定ファイルフルパス
        /// </summary>
        private string settingFilePath
        {
            get { return Path.Combine(this.settingFolderPath, ProxySettingManager.settingFileName); }
        }

        /// <summary>
        /// 設定フォルダパス
        /// </summary>
        private string settingFolderPath
        {
            // Resolved from the container on each access, so the path follows whatever the service
            // returns at that moment.
            get { return CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath(); }
        }

        /// <summary>
		/// 関連クラス
		/// </summary>
		[DataContract]
        public class ProxySetting
        {

            [DataMember]
            public ProxyMode ProxyType { get; set; }


            public String ProxyAddress { get; set; }


            public int ProxyPort { get; set; }


            public String ProxyUser { get; set; }


            public String ProxyPassword { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ProxySetting()
            {
                // Defaults are automatic proxy mode, an empty address and empty credentials, and
                // port 0.
                this.ProxyType = ProxyMode.PM_AUTO;
                this.ProxyAddress = "";
                this.ProxyPort = 0;
                this.ProxyUser = "";
                this.ProxyPassword = "";
            }
        }



        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static ProxySettingManager instance = null;
            
        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static ProxySettingManager Instance
        {
            // Created on the first access of Instance, which runs the file load in the
            // constructor.
            get { return instance ?? (instance = new ProxySettingManager()); }
        }

        /// <summary>
		/// プロキシ設定
		/// </summary>
		public ProxySetting Setting
        {
            get;
            private set;
        }

        public ProxySettingManager()
        {
            if (FileIO.FileExistsAsync(this.settingFilePath).Result)
            {
                try
                {
                    // Any exception from deserialization, including one from a malformed file, is
                    // swallowed and replaced by defaults.
                    Setting = CDI.Resolve<IXmlSerializeService>().DeserializeAsync<ProxySetting>(this.settingFilePath).Result;
                }
                catch
                {
                    this.InitSetting();
                }
            }
            else
            {
                this.InitSetting();
            }
        }

        private void InitSetting()
        {
            this.Setting = new ProxySetting();
        }

        /// <summary>
        /// Overwrites all five fields of the current Setting object in place; nothing is persisted
        /// until SaveSettingAsync runs.
        /// </summary>
        public void SetSetting(ProxyMode type,
                               String addr,
                               int port,
                               String user,
                               String pass)
        {
            Setting.ProxyType = type;
            Setting.ProxyAddress = addr;
            Setting.ProxyPort = port;
            Setting.ProxyUser = user;
            Setting.ProxyPassword = pass;
        }

        /// <summary>
        /// Returns true when serialization completes and false if it throws; the exception itself
        /// is discarded.
        /// </summary>
        public bool SaveSettingAsync()
        {
            try
            {
                CDI.Resolve<IXmlSerializeService>().SerializeAsync(this.settingFilePath, Setting).Wait();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
