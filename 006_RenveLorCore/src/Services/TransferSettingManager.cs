/*
 * Keeps the transfer settings, which hold one UniqueCode string, in an XML file in the application
 * settings folder. The instance is created lazily and loads the file in its constructor, blocking
 * on the async calls. It falls back to a fresh setting with an empty code when the file is missing
 * or cannot be deserialized. SaveSettingAsync creates the folder when needed and writes the
 * current Setting, returning false instead of throwing on any failure.
 */
using CYROVIA;
using RenveLor.Core.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace RenveLor.Core.Services
{
    public class TransferSettingManager
    {
        private static readonly string settingFileName = "TransferSetting.xml";
        private static TransferSettingManager instance;
        public TransferSetting Setting { get; private set; }

        public static TransferSettingManager Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards, so the
                // constructor's file reads happen on that first access.
                return instance = instance ?? new TransferSettingManager();
            }
        }

        private string settingFilePath
        {
            get
            {
                return Path.Combine(settingFolderPath, settingFileName);
            }
        }

        /// <summary>
        /// The folder is resolved from the environment service on every access rather than cached.
        /// </summary>
        private string settingFolderPath
        {
            get
            {
                return CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath();
            }
        }

        private TransferSettingManager()
        {
            if (FileIO.FileExistsAsync(settingFilePath).Result == true)
            {
                //設定ファイルから取得
                try
                {
                    Setting = CDI.Resolve<IXmlSerializeService>().DeserializeAsync<TransferSetting>(settingFilePath).Result;
                }
                catch
                {
                    InitSetting();
                }
            }
            else
            {
                //初回起動からなんらかの原因で設定ファイルがないので初期化
                InitSetting();
            }
        }

        private void InitSetting()
        {
            Setting = new TransferSetting();
        }

        public async Task<bool> SaveSettingAsync()
        {
            try
            {
                if (await FileIO.FolderExistsAsync(settingFolderPath) == false)
                {
                    await FileIO.CreateFolderAsync(settingFolderPath);
                }

                await CDI.Resolve<IXmlSerializeService>().SerializeAsync<TransferSetting>(settingFilePath, Setting);

                return true;
            }
            catch
            {
                return false;
            }
        }

        [DataContract]
        public class TransferSetting
        {
            [DataMember]
            public string UniqueCode { get; set; }

            public TransferSetting()
            {
                // A new setting starts with an empty code rather than null.
                UniqueCode = "";
            }
        }
    }
}
