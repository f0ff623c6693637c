/*
 * Holds one shared device UUID setting, loaded from an XML file in the application's setting
 * folder and saved back on request. The Instance getter creates the manager on first use, and its
 * constructor blocks on the async file check and deserialization. If the file is missing or cannot
 * be read, it falls back to a new setting with an empty UUID. SaveSettingAsync creates the folder
 * if needed, writes Setting, and returns true or false instead of throwing.
 */
using CYROVIA;
using RenveLor.Core.Services;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenveLor.Core.Models
{
    public class DeviceUUIDSettingManager
    {
        private static readonly string settingFileName = "DeviceUUIDSetting.xml";

        private static DeviceUUIDSettingManager instance = null;

        public DeviceUUIDSetting Setting { get; private set; }

        public static DeviceUUIDSettingManager Instance
        {
            get
            {
                // The first access builds and caches the manager, which loads the file at that
                // moment.
                if (instance != null)
                {
                    return instance;
                }
                else
                {
                    return instance = new DeviceUUIDSettingManager();
                }
            }
        }

        private string settingFilePath
        {
            get
            {
                return Path.Combine(this.settingFolderPath, settingFileName);
            }
        }

        private string settingFolderPath
        {
            get
            {
                // The path is resolved again each time it is read, so the save and load locations
                // follow the service's current answer.
                return CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath();
            }
        }

        private DeviceUUIDSettingManager()
        {
            // .Result makes the constructor wait synchronously for the file check.
            if (this.settingFilePath.FileExistsAsync().Result)
            {
                try
                {
                    this.Setting = CDI.Resolve<IXmlSerializeService>().DeserializeAsync<DeviceUUIDSetting>(
                        this.settingFilePath).Result;
                }
                catch
                {
                    // Any load failure, such as malformed XML, gives a default setting instead of
                    // an exception from Instance.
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
            this.Setting = new DeviceUUIDSetting();
        }

        public async Task<bool> SaveSettingAsync()
        {
            try
            {
                // The folder must exist before the file inside it can be written.
                if (!await this.settingFolderPath.FolderExistsAsync())
                {
                    await this.settingFolderPath.CreateFolderAsync();
                }

                await CDI.Resolve<IXmlSerializeService>().SerializeAsync(
                    this.settingFilePath, this.Setting);
                return true;
            }
            catch
            {
                return false;
            }
        }

        [DataContract]
        public class DeviceUUIDSetting
        {
            [DataMember]
            public string DeviceUUID { get; set; }

            public DeviceUUIDSetting()
            {
                // A new setting serializes its UUID as an empty string rather than null.
                this.DeviceUUID = "";
            }
        }
    }
}
