/*
 * Turns the add-on list in an AccesaryInfoDetails into one boolean flag per feature. The
 * constructor walks only the entries whose Activated is true and matches each RoleName against the
 * private role-name constants, setting the matching flag or flags to true. Flags start false and
 * are never set back to false, so the result is the union of all activated roles. A null argument,
 * or the parameterless constructor, leaves every flag false, and the public setters let callers
 * change flags afterwards.
 */
using System.Linq;

namespace RenveLor.Core.Models.Canvas
{
    /// <summary>
    /// 追加機能の有効化情報。
    /// </summary>
    public class AccessaryActivationInfo
    {
        /// <summary>
        /// ラインエンボス
        /// </summary>
        private const string RoleEmboss2 = @"Emboss2";

        /// <summary>
        /// リージョンエンボス
        /// </summary>
        private const string RoleEmboss1 = @"Emboss1";

        /// <summary>
        /// ホイル
        /// </summary>
        private const string RoleFoil1 = @"Foil1";

        /// <summary>
        /// ラインストーン
        /// </summary>
        private const string RoleRhineStone1 = @"RhineStone1";

        /// <summary>
        /// EIT
        /// </summary>
        private const string RoleCanvasUpg1 = @"CanvasUpg1";

        /// <summary>
        /// 管理者権
        /// </summary>
        private const string RoleAdministrator = @"Administrator";

        /// <summary>
        /// 教育者権
        /// </summary>
        private const string RoleEducator = @"Educator";

        /// <summary>
        /// スタンプ
        /// </summary>
        private const string RoleStamp1 = @"Stamp1";

        /// <summary>
        /// ステッカー
        /// </summary>
        private const string RoleSticker1 = @"Sticker1";

        /// <summary>
        /// ロールフィーダー
        /// </summary>
        private const string RoleRollFeeder1 = @"RollFeeder1";

        /// <summary>
        /// ペーパスタンピング
        /// </summary>
        private const string RolePerforating1 = @"Perforating1";

        /// <summary>
        /// プリント＆カット
        /// </summary>
        private const string RolePrintToCut1 = @"PrintToCut1";

        /// <summary>
        /// スキャン＆カット
        /// </summary>
        private const string RoleScanNCutLink1 = @"ScanNCutLink1";

        /// <summary>
        /// ビニールカッティング
        /// </summary>
        private const string RoleVinylBlade1 = @"VinylBlade1";

        /// <summary>
        /// EITの有効化フラグ。
        /// </summary>
        public bool EIT { get; set; }

        /// <summary>
        /// ラインエンボス機能の有効化フラグ。
        /// </summary>
        public bool LineEmbossing { get; set; }

        /// <summary>
        /// リージョンエンボス機能の有効化フラグ。
        /// </summary>
        public bool RegionEmbossing { get; set; }

        /// <summary>
        /// ホイル機能の有効化フラグ。
        /// </summary>
        public bool Foiling { get; set; }

        /// <summary>
        /// ラインストーン機能の有効化フラグ。
        /// </summary>
        public bool Rhinestone { get; set; }

        /// <summary>
		/// スタンプ機能の有効化フラグ。
		/// </summary>
		public bool Stamp { get; set; }

        /// <summary>
        /// ステッカー機能の有効化フラグ。
        /// </summary>
        public bool Sticker { get; set; }

        /// <summary>
		/// ロールフィーダー機能の有効化フラグ。
		/// </summary>
		public bool RollFeeder { get; set; }

        /// <summary>
        /// ペーパスタンピング機能の有効化フラグ。
        /// </summary>
        public bool Perforating { get; set; }

        /// <summary>
        /// プリント＆カット機能の有効化フラグ。
        /// </summary>
        public bool PrintToCut { get; set; }

        /// <summary>
        /// スキャン＆カット機能の有効化フラグ。
        /// </summary>
        public bool ScanNCutLink { get; set; }

        /// <summary>
        /// ビニールカッティング機能の有効化フラグ。
        /// </summary>
        public bool VinylBlade { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="accesaryInfo">追加機能情報。</param>
        public AccessaryActivationInfo(AccesaryInfoDetails accesaryInfo)
        {
            // A null details object means no add-ons are known, so the object keeps every flag at
            // its default false.
            if (accesaryInfo == null)
            {
                return;
            }

            // Entries with Activated false are filtered out here, so a listed but inactive role
            // adds nothing; if the same role appears twice, setting its flag to true again changes
            // nothing.
            foreach (var adetail in accesaryInfo.AccesaryDetails.Where((d) => d.Activated))
            {
                // A C# string switch compares ordinally and case-sensitively, so RoleName must
                // match a constant exactly, e.g. "emboss1" matches no case; names with no case
                // fall through, since there is no default, and are ignored.
                switch (adetail.RoleName)
                {
                    // The CanvasUpg1 role maps to the EIT flag, whose name does not follow the
                    // role constant's name.
                    case RoleCanvasUpg1:
                        {
                            EIT = true;
                        }
                        break;
                    // Emboss1 enables both embossing flags at once, while Emboss2 below enables
                    // only LineEmbossing; a list with just Emboss2 yields LineEmbossing true and
                    // RegionEmbossing false.
                    case RoleEmboss1:
                        {
                            // Chained assignment: RegionEmbossing is set to true and that value is
                            // then assigned to LineEmbossing.
                            LineEmbossing = RegionEmbossing = true;
                        }
                        break;
                    case RoleEmboss2:
                        {
                            LineEmbossing = true;
                        }
                        break;
                    // From here on each case maps a single role to the single flag of the matching
                    // name.
                    case RoleFoil1:
                        {
                            this.Foiling = true;
                        }
                        break;
                    case RoleRhineStone1:
                        {
                            Rhinestone = true;
                        }
                        break;
                    case RoleStamp1:
                        {
                            Stamp = true;
                        }
                        break;
                    case RoleSticker1:
                        {
                            this.Sticker = true;
                        }
                        break;
                    case RoleRollFeeder1:
                        {
                            RollFeeder = true;
                        }
                        break;
                    case RolePerforating1:
                        {
                            Perforating = true;
                        }
                        break;
                    case RolePrintToCut1:
                        {
                            PrintToCut = true;
                        }
                        break;
                    case RoleScanNCutLink1:
                        {
                            ScanNCutLink = true;
                        }
                        break;
                    case RoleVinylBlade1:
                        {
                            VinylBlade = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public AccessaryActivationInfo()
        {
        }
    }
}
