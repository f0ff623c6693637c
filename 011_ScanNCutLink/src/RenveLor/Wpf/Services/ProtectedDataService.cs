/*
 * Encrypts and decrypts strings with Windows DPAPI scoped to the current Windows user and stores
 * the ciphertext as Base64. The user argument passes through getHashData to become the optional
 * entropy, so decrypting needs both the same user value and the same Windows account.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class ProtectedDataService : IProtectedDataService
    {
        public string GetEncryptedString(ProtectedDataType type, string data, string user)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(data),
                getHashData(user),
                DataProtectionScope.CurrentUser));
        }

        public string GetDecryptedString(ProtectedDataType type, string data, string user)

        {
            // Any failure, such as invalid Base64, a different user value or another Windows
            // account, yields an empty string instead of an exception.
            try
            {
                var returnByte = ProtectedData.Unprotect(Convert.FromBase64String(data), getHashData(user),
                    DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(returnByte);
            }
            catch
            {
                return "";
            }
        }

        private byte[] getHashData(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return null;
            }
            var convertData = System.Text.Encoding.UTF8.GetBytes(value);
            var sha256 = new SHA256CryptoServiceProvider();
            var hashBytes = sha256.ComputeHash(convertData);
            return hashBytes;
        }
    }
}
