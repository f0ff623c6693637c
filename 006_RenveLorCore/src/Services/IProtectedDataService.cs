/*
 * Encrypts and decrypts stored setting strings, with a data kind and a user string passed on each
 * call.
 */
namespace RenveLor.Core.Services
{
    /// <summary>
    /// 保存する設定値の暗号化/復号化
    /// </summary>
    public interface IProtectedDataService
    {
        string GetEncryptedString(ProtectedDataType type, string data, string user);

        string GetDecryptedString(ProtectedDataType type, string data, string user);
    }
}
