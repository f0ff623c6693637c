/*
 * Holds the application settings as one ApplicationSetting object. The object is read from an XML
 * file in the settings folder when the singleton is first used, and written back only by
 * SaveSettingAsync. Values are changed directly on Setting, so nothing reaches disk until a save.
 * Extension activation flags never appear in plain form: SetAccessaryActivationInfo stores them
 * encrypted, keyed by the device UUID plus a user, and GetAccessaryActivationInfo decrypts them
 * with the device UUID plus CanvasUser.
 */
using CYROVIA;
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Services;
using TORMENEX.Core.Model;
using System;
using System.IO;
using System.Threading.Tasks;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// アプリケーション設定（アカウント、言語、単位、出力先、最近使ったファイル、拡張機能の有効化情報）
    /// </summary>
    public class ApplicationSettingManager
    {
        /// <summary>
        /// 設定ファイル名
        /// </summary>
        private static readonly string settingFileName = "ApplicationSetting.xml";

        /// <summary>
        /// 最近使ったファイルの件数
        /// </summary>
        private const int recentFilesSize = 10;

        /// <summary>
        /// Recomputed on every use, so the file name is always joined to the folder the environment
        /// service reports at that moment.
        /// </summary>
        private string settingFilePath
        {
            get { return Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath(), settingFileName); }
        }

        /// <summary>
        /// Serialized and restored as a whole through IXmlSerializeService; its constructor
        /// supplies the defaults used when no file is read.
        /// </summary>
        public class ApplicationSetting
        {
            private string activatedRhinestone;

            public string CanvasUser { get; set; }

            public string AccessCode { get; set; }

            public string LastAuthDate { get; set; }

            public bool SaveAuthInfo { get; set; }

            public string Language { get; set; }

            public Unit Unit { get; set; }

            public string ExportFolder { get; set; }

            public bool AlwaysCheckUpdate { get; set; }

            /// <summary>
            /// Created with capacity recentFilesSize, which is ten.
            /// </summary>
            public RecentUsedContainer<string> RecentFiles { get; set; }

            // 拡張機能の有効化情報（IProtectedDataServiceで暗号化して保存）
            public string ActivatedEIT { get; set; }

            public string ActivatedLineEmbossing { get; set; }

            public string ActivatedRegionEmbossing { get; set; }

            public string ActivatedFoiling { get; set; }

            /// <summary>
            /// Raises ActivatedRhinestoneChanged on every assignment, even of an equal value. The
            /// constructor's assignment runs before anyone can subscribe.
            /// </summary>
            public string ActivatedRhinestone
            {
                get { return activatedRhinestone; }
                set
                {
                    activatedRhinestone = value;
                    ActivatedRhinestoneChanged?.Invoke();
                }
            }

            public string ActivatedStamp { get; set; }

            public string ActivatedSticker { get; set; }

            public string ActivatedRollFeeder { get; set; }

            public string ActivatedPerforating { get; set; }

            public string ActivatedPrintToCut { get; set; }

            public string ActivatedScanNCutLink { get; set; }

            public string ActivatedVinylBlade { get; set; }

            public event Action ActivatedRhinestoneChanged;

            /// <summary>
            /// Empty activation strings read as inactive in GetAccessaryActivationInfo without any
            /// decryption.
            /// </summary>
            public ApplicationSetting()
            {
                CanvasUser = "";
                AccessCode = "";
                LastAuthDate = "";
                SaveAuthInfo = false;
                Language = "";
                Unit = Unit.mm;
                ExportFolder = "";
                AlwaysCheckUpdate = true;
                RecentFiles = new RecentUsedContainer<string>(recentFilesSize);
                ActivatedEIT = ActivatedLineEmbossing = ActivatedRegionEmbossing = ActivatedFoiling = "";
                ActivatedRhinestone = ActivatedStamp = ActivatedSticker = ActivatedRollFeeder = "";
                ActivatedPerforating = ActivatedPrintToCut = ActivatedScanNCutLink = ActivatedVinylBlade = "";
            }
        }

        private static ApplicationSettingManager instance = null;

        /// <summary>
        /// The instance is created on first access, and that first access reads the settings file
        /// before returning.
        /// </summary>
        public static ApplicationSettingManager Instance
        {
            get { return instance ?? (instance = new ApplicationSettingManager()); }
        }

        public ApplicationSetting Setting
        {
            get;
            private set;
        }

        public ApplicationSettingManager()
        {
            // Blocking on Result returns at once here because FileExistsAsync returns an already
            // completed task.
            if (this.settingFilePath.FileExistsAsync().Result)
            {
                try
                {
                    // Any failure to read or parse falls back to defaults. The bad file stays
                    // until the next save replaces it.
                    Setting = CDI.Resolve<IXmlSerializeService>().DeserializeAsync<ApplicationSetting>(this.settingFilePath).Result;
                }
                catch
                {
                    Setting = new ApplicationSetting();
                }
            }
            else
            {
                Setting = new ApplicationSetting();
            }
        }

        public async Task<bool> SaveSettingAsync()
        {
            try
            {
                var folder = CDI.Resolve<IApplicationEnvironmentService>().GetSettingFilePath();
                // The temporary file is written into this folder, so the folder is created when
                // missing.
                if (!await folder.FolderExistsAsync())
                {
                    await folder.CreateFolderAsync();
                }

                // 横に書いてから置き換える (書き込み中に終了しても前の設定ファイルが残る)
                await CDI.Resolve<IXmlSerializeService>().SerializeAsync(this.settingFilePath + ".tmp", Setting);
                // With overwrite true, the existing settings file is replaced in one move.
                File.Move(this.settingFilePath + ".tmp", this.settingFilePath, true);
                return true;
            }
            catch
            {
                // Any failure in the folder step, the serializer or the move is reported only as
                // false.
                return false;
            }
        }

        /// <summary>
        /// 拡張機能の有効化情報を暗号化して設定に入れます（保存はSaveSettingAsync）
        /// </summary>
        public void SetAccessaryActivationInfo(IProtectedDataService service, AccessaryActivationInfo info, string user)
        {
            // Each flag is stored as the encrypted text of "True" or "False", with the device UUID
            // followed by user as extra key input. For example, an enabled Stamp becomes the
            // encryption of "True".
            Func<bool, string> enc = (activated) => service.GetEncryptedString(ProtectedDataType.KIND_ACCESS_CODE, activated.ToString(), DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + user);
            Setting.ActivatedEIT = enc(info.EIT);
            Setting.ActivatedLineEmbossing = enc(info.LineEmbossing);
            Setting.ActivatedRegionEmbossing = enc(info.RegionEmbossing);
            Setting.ActivatedFoiling = enc(info.Foiling);
            Setting.ActivatedRhinestone = enc(info.Rhinestone);
            Setting.ActivatedStamp = enc(info.Stamp);
            Setting.ActivatedSticker = enc(info.Sticker);
            Setting.ActivatedRollFeeder = enc(info.RollFeeder);
            Setting.ActivatedPerforating = enc(info.Perforating);
            Setting.ActivatedPrintToCut = enc(info.PrintToCut);
            Setting.ActivatedScanNCutLink = enc(info.ScanNCutLink);
            Setting.ActivatedVinylBlade = enc(info.VinylBlade);
        }

        /// <summary>
        /// 保存されている拡張機能の有効化情報を復号します。保存されていない機能は無効です。
        /// </summary>
        public AccessaryActivationInfo GetAccessaryActivationInfo(IProtectedDataService service)
        {
            // Decryption uses the saved CanvasUser, so it pairs with values stored while the user
            // argument equalled CanvasUser.
            string user = DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + Setting.CanvasUser;
            // A flag counts as enabled only when it decrypts to exactly "True". Empty values,
            // "False" and any other text give false.
            Func<string, bool> dec = (value) => !string.IsNullOrEmpty(value)
                && service.GetDecryptedString(ProtectedDataType.KIND_ACCESS_CODE, value, user) == true.ToString();
            return new AccessaryActivationInfo
            {
                EIT = dec(Setting.ActivatedEIT),
                LineEmbossing = dec(Setting.ActivatedLineEmbossing),
                RegionEmbossing = dec(Setting.ActivatedRegionEmbossing),
                Foiling = dec(Setting.ActivatedFoiling),
                Rhinestone = dec(Setting.ActivatedRhinestone),
                Stamp = dec(Setting.ActivatedStamp),
                Sticker = dec(Setting.ActivatedSticker),
                RollFeeder = dec(Setting.ActivatedRollFeeder),
                Perforating = dec(Setting.ActivatedPerforating),
                PrintToCut = dec(Setting.ActivatedPrintToCut),
                ScanNCutLink = dec(Setting.ActivatedScanNCutLink),
                VinylBlade = dec(Setting.ActivatedVinylBlade),
            };
        }
    }
}
