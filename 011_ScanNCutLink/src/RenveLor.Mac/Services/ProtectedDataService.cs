/*
 * Encrypts and decrypts selected settings through the shared AES service and holds helpers that
 * store, read and delete generic-password entries in the macOS keychain. Only the proxy server and
 * the three code types are encrypted or decrypted; any other type yields an empty string. Keychain
 * entries are keyed by a service name built from the application name plus a suffix for the data
 * type, and the user name becomes the account.
 */
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using Foundation;
using Security;
using System;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac向けのセキュリティサービスクラス
	/// </summary>
	public class ProtectedDataService : IProtectedDataService
	{
        /// <summary>
        /// Used as the prefix of every keychain service name built in getServiceName.
        /// </summary>
        private static readonly string KEY_SERVICE = Resources.APP_APPLICATION_NAME;

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public ProtectedDataService()
		{
		}

        /// <summary>
        /// 暗号化された文字列を渡して、データを復号する
        /// </summary>
        /// <param name="type">データ種類</param>
        /// <param name="data">暗号化されたデータ</param>
        /// <param name="user">ユーザ名(使用しない)</param>
        /// <returns>復号データ</returns>
        public string GetDecryptedString(ProtectedDataType type, string data, string user)
		{
			// The user argument is ignored; only these four types are decrypted, and any other
			// type returns an empty string without touching the data.
			if (type == ProtectedDataType.ProxyServer || type == ProtectedDataType.NikonCode ||
				type == ProtectedDataType.CanonCode || type == ProtectedDataType.CropMarkCode)
			{
				return AESService.Instance.DectyptTextToTextWithAES(data);
			}

			return "";
        }

        /// <summary>
        /// 引数の文字列を暗号化して戻します
        /// </summary>
        /// <param name="type">データ種類</param>
        /// <param name="data">暗号化するデータ</param>
        /// <param name="user">ユーザ名(使用しない)</param>
        /// <returns>暗号化された文字列</returns>
        public string GetEncryptedString(ProtectedDataType type, string data, string user)
		{
			//暗号化対象のデータならば
			if (type == ProtectedDataType.ProxyServer || type == ProtectedDataType.NikonCode ||
				type == ProtectedDataType.CanonCode || type == ProtectedDataType.CropMarkCode)
			{
				// The same four types are encrypted; any other type returns an empty string
				// instead of the data.
				return AESService.Instance.EncryptTextToTextWithAES(data);
			}
			return "";
		}

        /// <summary>
        /// キーチェーンにデータ保存
        /// </summary>
        /// <param name="pass">保存データ</param>
        /// <param name="user">ユーザ名</param>
        /// <param name="type">データ種類</param>
        /// <returns>保存結果</returns>
        private SecStatusCode saveKeyChain(string pass, string user, ProtectedDataType type)
		{
			// Defaults to Success, so an empty or null user returns Success without writing
			// anything.
			SecStatusCode ErrorCode = SecStatusCode.Success;

			if (!String.IsNullOrEmpty(user))
			{
				ErrorCode = updateOrCreateKeyChain(user, pass, type);
			}
			return ErrorCode;
		}

        /// <summary>
        /// キーチェーンからパスワード読込
        /// </summary>
        /// <param name="user">ユーザ名</param>
        /// <param name="type">データ種類</param>
        /// <returns>保存パスワード</returns>
        private string loadKeyChain(string user, ProtectedDataType type)
		{
			// Without a user there is no account to query, so null is returned.
			if (String.IsNullOrEmpty(user))
			{
				return null;
			}

			return getUserKeyChain(user, type);
		}

        /// <summary>
        /// キーチェーン削除処理
        /// </summary>
        private void removeKeyChain()
        {
            // Walks every ProtectedDataType value, and types that share a service name are queried
            // more than once.
            foreach (var item in Enum.GetValues(typeof(ProtectedDataType)))
            {
                var query = new SecRecord(SecKind.GenericPassword)
                {
                    Service = getServiceName((ProtectedDataType)item),
                };
                SecStatusCode resultCode;
                // The query result is used only to test whether a matching record exists.
                SecKeyChain.QueryAsRecord(query, 100, out resultCode);
                if (resultCode != SecStatusCode.Success)
                {
                    // The first type with no matching record ends the whole loop, so types after
                    // it are not removed.
                    return;
                }
                SecKeyChain.Remove(query);
            }
        }

		/// <summary>
		/// キーチェーンから指定ユーザのパスワードを取得する
		/// </summary>
		/// <param name="user">ユーザ名、メールアドレス等</param>
        /// <param name="type">データ種類</param>
		/// <returns>Success(保存成功データ) 不成功(null)</returns>
		private string getUserKeyChain(string user, ProtectedDataType type)
		{
			string pass = null;

            var query = new SecRecord(SecKind.GenericPassword)
            {
                Account = user,
                Service = getServiceName(type),
            };
            SecStatusCode resultCode;
            // The query matches on both account and service, so a record saved for another user is
            // not returned.
            var data = SecKeyChain.QueryAsRecord(query, out resultCode);
            if (resultCode == SecStatusCode.Success)
            {
                // The stored NSData is turned into text through ToString.
                pass = data.ValueData.ToString();
            }

            return pass;
		}

        /// <summary>
        /// キーチェーンを更新 又は 存在しなければ新規作成
        /// </summary>
        /// <param name="user">ユーザ名</param>
        /// <param name="pass">パスワード</param>
        /// <param name="type">データ種類</param>
        private SecStatusCode updateOrCreateKeyChain(string user, string pass, ProtectedDataType type)
		{
			// The lookup matches only on the service name, not the account.
			var query = new SecRecord(SecKind.GenericPassword)
			{
                Service = getServiceName(type),
			};
			SecStatusCode error;
			// Only the status is kept; it decides between updating and adding.
			SecKeyChain.QueryAsRecord(query, out error);
            // AfterFirstUnlock keeps the item readable after the first unlock following a restart.
            var record = new SecRecord(SecKind.GenericPassword)
            {
                Account = user,
                Service = getServiceName(type),
                ValueData = NSData.FromString(pass),
                Accessible = SecAccessible.AfterFirstUnlock,
            };
			//見つかった場合
			if (error == SecStatusCode.Success)
			{
				// An existing record for this service is overwritten, including its account, so
				// each data type holds one entry.
				return SecKeyChain.Update(query, record);
			}

			// レコード追加
			return SecKeyChain.Add(record);
		}

        /// <summary>
        /// keychainの名称取得
        /// </summary>
        /// <param name="kind">データ種別</param>
        /// <returns>キーチェーンの名称</returns>
        private string getServiceName(ProtectedDataType kind)
        {
            // ProxyServer maps to "proxy" and CropMarkCode to "code"; every other type, including
            // NikonCode and CanonCode, maps to "date" and so shares one keychain entry.
            string val = "";
            switch (kind)
            {
                case ProtectedDataType.ProxyServer:
                    val = "proxy";
                    break;
                case ProtectedDataType.CropMarkCode:
                    val = "code";
                    break;
                default:
                    val = "date";
                    break;
            }

            // For example, ProxyServer gives the application name followed by " proxy".
            return KEY_SERVICE + " " + val;
        }
	}
}
