/*
 * Encrypts and decrypts strings through AESService for every ProtectedDataType. It also holds
 * private helpers that store, read and delete generic-password keychain records under a service
 * name derived from the data type. updateOrCreateKeyChain looks records up by service alone and
 * then updates or adds, so each service name holds one record whatever the account. saveKeyChain
 * and loadKeyChain guard those helpers against an empty user.
 */
using System;
using Security;
using RenveLor.Core.Services;
using RenveLor.Mac.EncryptDecript;

using Foundation;


namespace RenveLor.Mac.Services
{
    /// <summary>
    /// mac os上のデータ暗号化
    /// </summary>
    public class ProtectedDataService : IProtectedDataService
    {
        /// <summary>
        /// Application name from resources, used as the prefix of every keychain service name.
        /// </summary>
        private static readonly string KEY_SERVICE = Resources.Strings.Resources.APP_APPLICATION_NAME;

        public ProtectedDataService()
        {
        }

        public string GetDecryptedString(ProtectedDataType type, string data, string user)
        {

            // Each listed type and the default branch make the same AES call, so the type does not
            // change the result.
            switch (type)
            {
                case ProtectedDataType.Signature:
                case ProtectedDataType.AccountId:
                case ProtectedDataType.File:
                case ProtectedDataType.Clip:
                    return AESService.Instance.DectyptTextToTextWithAES(data);

                default:
                    return AESService.Instance.DectyptTextToTextWithAES(data);
            }
        }

        public string GetEncryptedString(ProtectedDataType type, string data, string user)
        {
            switch (type)
            {
                case ProtectedDataType.Signature:
                case ProtectedDataType.AccountId:
                case ProtectedDataType.File:
                case ProtectedDataType.Clip:

                    return AESService.Instance.EncryptTextToTextWithAES(data);


                default:
                    return AESService.Instance.EncryptTextToTextWithAES(data);
            }
        }

        private SecStatusCode saveKeyChain(string pass, string user, ProtectedDataType type)
        {

            // Returns Success without touching the keychain when user is null or empty.
            SecStatusCode res = SecStatusCode.Success;

            //keyがあれば書き込みによるアップデート、なければ新規作成
            if (!string.IsNullOrEmpty(user))
            {
                res = updateOrCreateKeyChain(user, pass, type);
            }
            return res;
        }

        private string loadKeyChain(string user, ProtectedDataType type)
        {
            if (string.IsNullOrEmpty(user))
            {
                //user名がnullはエラー
                return null;
            }

            return getUserKeyChain(user, type);
        }

        /// <summary>
        /// キーチェーンの中を全て削除する。
        /// </summary>
        private void removeKeyChain()
        {

            foreach (ProtectedDataType type in Enum.GetValues(typeof(ProtectedDataType)))
            {

                // The query matches by service only, so it covers every account stored for that
                // type. File, Clip and any other type without its own name share one service,
                // which is queried once for each of them.
                SecRecord query = new SecRecord(SecKind.GenericPassword)
                {
                    Service = getServiceName(type)
                };
                SecStatusCode status;
                // Asks for up to 100 matching records only to learn the status; the records
                // themselves are discarded.
                SecKeyChain.QueryAsRecord(query, 100, out status);

                //もし記録なしなら終了
                if (status != SecStatusCode.Success)
                {
                    return;
                }

                //キーチェーンの中身削除
                SecKeyChain.Remove(query);

            }

        }

        /// <summary>
        /// キーチェーンからユーザーkeyのみを取り出す
        /// </summary>
        /// <returns>The key.</returns>
        /// <param name="user">User.</param>
        private string getUserKeyChain(string user, ProtectedDataType type)
        {
            string passWord = null;

            SecStatusCode statue;
            // Matches both account and service. Any status other than Success, such as no matching
            // item, returns null.
            SecRecord aRecord = SecKeyChain.QueryAsRecord(new SecRecord(SecKind.GenericPassword)
            {
                Account = user,
                Service = getServiceName(type)
            }, out statue);

            if (statue == SecStatusCode.Success)
            {
                passWord = aRecord.ValueData.ToString();
            }
            return passWord;
        }

        /// <summary>
        /// キーチェーンに既ユーザー登録データが存在するか確認し、あれば上書き、なければ新規登録する。
        /// </summary>
        /// <returns>The key.</returns>
        /// <param name="user">User.</param>
        /// <param name="pass">Pass.</param>
        private SecStatusCode updateOrCreateKeyChain(string user, string pass, ProtectedDataType type)
        {
            SecRecord query;

            //クエリする際の条件値
            query = new SecRecord(SecKind.GenericPassword)
            {
                Service = getServiceName(type)
            };

            SecStatusCode res;

            // Looks up by service without account, so an existing record for a different user is
            // overwritten with this user's account and password. The written record is readable
            // after the first unlock following a restart.
            SecKeyChain.QueryAsRecord(query, out res);

            //書き込み内容作成
            SecRecord currentRecord = new SecRecord(SecKind.GenericPassword)
            {
                Account = user,
                Service = getServiceName(type),
                ValueData = NSData.FromString(pass),
                Accessible = SecAccessible.AfterFirstUnlock,
            };
            //Key書き込み

            if (res == SecStatusCode.Success)
            {
                //検索でみっけ？ＯＫなら上書き実行
                return SecKeyChain.Update(query, currentRecord);
            }
            //登録なしにつきKeyChainに書き込み
            return SecKeyChain.Add(currentRecord);
        }

        private string getServiceName(ProtectedDataType kind)
        {
            string service = "";
            // Signature maps to proxy, AccountId to code and every other type to date, giving
            // names made of the application name, a space and the suffix.
            switch (kind)
            {
                case ProtectedDataType.Signature:
                    service = "proxy";
                    break;
                case ProtectedDataType.AccountId:
                    service = "code";
                    break;

                default:
                    service = "date";
                    break;
            }

            return KEY_SERVICE + " " + service;
        }
    }
}
