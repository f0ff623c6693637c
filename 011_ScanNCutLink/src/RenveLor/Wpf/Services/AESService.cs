/*
 * Encrypts and decrypts files, UTF-8 text and Base64 text with AES in CBC mode with PKCS7 padding,
 * using one fixed 256-bit key and IV that are rebuilt for every call. The text methods build on
 * the byte methods, and both file methods go through transformFile. Handled failures (I/O, access,
 * bad padding, bad Base64) come back as false, null or an empty string rather than as exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    /// <summary>
    /// AES (256 bit, CBC, PKCS7) with the key and IV of the program, as the thumbnail provider decrypts .fcmx
    /// </summary>
    public class AESService : IAESService
    {
        /// <summary>
        /// Key and IV are kept as dash-separated hex bytes and parsed by createBinaryFromString;
        /// the key string must give 32 bytes and the IV 16, to match KEY_SIZE and the AES block
        /// size.
        /// </summary>
        readonly static string keyString = "00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
        readonly static string ivString = "00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
        private const int KEY_SIZE = 256;

        public bool EncryptFileWithAES(string sourceFile, string destFile)
        {
            return transformFile(sourceFile, destFile, encrypt);
        }

        public bool DecryptFileWithAES(string sourceFile, string destFile)
        {
            return transformFile(sourceFile, destFile, decrypt);
        }

        public byte[] EncryptTextWithAES(string sourceText)
        {
            // Null or empty text gives null rather than a ciphertext, and EncryptTextToTextWithAES
            // turns that null into an empty string.
            return string.IsNullOrEmpty(sourceText) ? null : encrypt(Encoding.UTF8.GetBytes(sourceText));
        }

        public string DecryptToTextWithAES(byte[] source)
        {
            var binaryData = source == null || source.Length == 0 ? null : decrypt(source);
            // Null or empty input, and a null from decrypt after a CryptographicException, both
            // end as an empty string.
            return binaryData == null ? "" : Encoding.UTF8.GetString(binaryData);
        }

        public string EncryptTextToTextWithAES(string sourceText)
        {
            var encrypted = EncryptTextWithAES(sourceText);
            return encrypted == null ? "" : Convert.ToBase64String(encrypted);
        }

        public string DectyptTextToTextWithAES(string sourceText)
        {
            try
            {
                // Invalid Base64 throws FormatException, which is caught below; a decryption
                // failure already comes back as an empty string from DecryptToTextWithAES.
                return string.IsNullOrEmpty(sourceText) ? "" : DecryptToTextWithAES(Convert.FromBase64String(sourceText));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        private static bool transformFile(string sourceFile, string destFile, Func<byte[], byte[]> transform)
        {
            try
            {
                // The whole file is read into memory; a null result means decrypt swallowed a
                // CryptographicException, so the destination is not written and false is returned.
                var result = transform(File.ReadAllBytes(sourceFile));
                if (result == null)
                {
                    return false;
                }
                File.WriteAllBytes(destFile, result);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static byte[] encrypt(byte[] source)
        {
            using (var aes = createAes())
            using (var encryptor = aes.CreateEncryptor())
            {
                // PKCS7 always adds padding, so the output is the input rounded up to the next
                // 16-byte block; for example, 20 bytes become 32 and 16 bytes also become 32.
                return encryptor.TransformFinalBlock(source, 0, source.Length);
            }
        }

        private static byte[] decrypt(byte[] source)
        {
            try
            {
                using (var aes = createAes())
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(source, 0, source.Length);
                }
            }
            catch (CryptographicException)
            {
                // A wrong key, truncated data or bad padding raise CryptographicException, which
                // callers see as null.
                return null;
            }
        }

        private static Aes createAes()
        {
            var aes = Aes.Create();
            aes.KeySize = KEY_SIZE;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = createBinaryFromString(keyString);
            aes.IV = createBinaryFromString(ivString);
            return aes;
        }

        private static byte[] createBinaryFromString(string data)
        {
            // Each dash-separated pair is parsed as base 16, so "0A-FF" gives {10, 255}; a pair
            // that is not hex throws FormatException.
            return data.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray();
        }
    }
}
