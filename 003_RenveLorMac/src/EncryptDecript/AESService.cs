/*
 * Every public method goes through encrypt or decrypt, and both get a fresh Aes from create, which
 * loads the shared key from the Key property. The key is cached in a static field after the first
 * keychain read, guarded by a lock. Output is the 16-byte IV followed by the ciphertext. Text is
 * UTF-8, and the text-to-text pair wraps that in Base64. Failures that decrypt recognises come
 * back as null internally, and as false or an empty string from the public methods.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Foundation;
using Security;
using RenveLor.Core.Services;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.EncryptDecript
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) for the data the program protects. The key is made at random once and kept in the
    /// keychain; every encryption has its own initial vector, written before the encrypted bytes.
    /// </summary>
    public class AESService : IAESService
    {
        /// <summary>
        /// KEY_SIZE is in bits, so the key is 256 / 8 = 32 bytes; IV_LENGTH is 128 / 8 = 16 bytes.
        /// </summary>
        const int KEY_SIZE = 256;
        const int BLOCK_SIZE = 128;
        const int IV_LENGTH = BLOCK_SIZE / 8;
        static readonly string KEY_SERVICE = Strings.APP_APPLICATION_NAME + " aes";
        static readonly object keyLock = new object();
        static AESService instance;
        static byte[] key;

        public static AESService Instance
        {
            get { return instance ?? (instance = new AESService()); }
        }

        public bool EncryptFileWithAES(string sourceFile, string destFile)
        {
            try
            {
                // Only IOException turns into false; other exceptions from file access or
                // encryption reach the caller.
                File.WriteAllBytes(destFile, encrypt(File.ReadAllBytes(sourceFile)));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public bool DecryptFileWithAES(string sourceFile, string destFile)
        {
            try
            {
                var decrypted = decrypt(File.ReadAllBytes(sourceFile));
                // Null here means the input was too short or failed to decrypt; destFile is then
                // left unwritten.
                if (decrypted == null)
                {
                    return false;
                }
                File.WriteAllBytes(destFile, decrypted);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public byte[] EncryptTextWithAES(string sourceText)
        {
            // Null is encrypted as empty text, which still yields 32 bytes: 16 of IV and one full
            // block of PKCS7 padding.
            return encrypt(Encoding.UTF8.GetBytes(sourceText ?? ""));
        }

        public string DecryptToTextWithAES(byte[] source)
        {
            var decrypted = decrypt(source);
            // A failed decryption and an empty plaintext both give an empty string.
            return decrypted == null ? "" : Encoding.UTF8.GetString(decrypted);
        }

        public string EncryptTextToTextWithAES(string sourceText)
        {
            return Convert.ToBase64String(EncryptTextWithAES(sourceText));
        }

        public string DectyptTextToTextWithAES(string sourceText)
        {
            try
            {
                // Input that is not valid Base64 gives an empty string, the same as a failed
                // decryption.
                return DecryptToTextWithAES(Convert.FromBase64String(sourceText ?? ""));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        byte[] encrypt(byte[] source)
        {
            using (var aes = create())
            using (var encryptor = aes.CreateEncryptor())
            {
                // The IV comes from GenerateIV in create, so equal inputs give different outputs.
                // A 20-byte input gives 16 + 32 = 48 bytes.
                return aes.IV.Concat(encryptor.TransformFinalBlock(source, 0, source.Length)).ToArray();
            }
        }

        byte[] decrypt(byte[] source)
        {
            // Any valid output is at least 32 bytes, so 16 bytes or fewer cannot hold an IV plus a
            // block.
            if (source == null || source.Length <= IV_LENGTH)
            {
                return null;
            }
            using (var aes = create())
            {
                // Replaces the IV that create generated with the stored one; this must happen
                // before CreateDecryptor.
                aes.IV = source.Take(IV_LENGTH).ToArray();
                try
                {
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        return decryptor.TransformFinalBlock(source, IV_LENGTH, source.Length - IV_LENGTH);
                    }
                }
                catch (CryptographicException)
                {
                    // A wrong key or damaged data usually shows up here as a padding error, which
                    // is returned as null.
                    return null;
                }
            }
        }

        static Aes create()
        {
            var aes = Aes.Create();
            // KeySize is set before Key, and the 32-byte key matches it.
            aes.KeySize = KEY_SIZE;
            aes.BlockSize = BLOCK_SIZE;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Key;
            aes.GenerateIV();
            return aes;
        }

        // this user's key, from the keychain; made and stored there the first time
        static byte[] Key
        {
            get
            {
                // The lock keeps two threads from each making and storing a different key.
                lock (keyLock)
                {
                    if (key != null)
                    {
                        return key;
                    }
                    // The lookup is by service name only.
                    var query = new SecRecord(SecKind.GenericPassword) { Service = KEY_SERVICE };
                    SecStatusCode status;
                    var stored = SecKeyChain.QueryAsRecord(query, out status)?.ValueData?.ToArray();
                    // A stored record of any other length is not used; a new key replaces it.
                    if (status == SecStatusCode.Success && stored != null && stored.Length == KEY_SIZE / 8)
                    {
                        return key = stored;
                    }
                    // Removing the old record first leaves a single record for the service.
                    // Anything encrypted under a previous key then no longer decrypts.
                    key = RandomNumberGenerator.GetBytes(KEY_SIZE / 8);
                    SecKeyChain.Remove(query);
                    // AfterFirstUnlock keeps the key readable once the device has been unlocked
                    // after boot.
                    SecKeyChain.Add(new SecRecord(SecKind.GenericPassword)
                    {
                        Service = KEY_SERVICE,
                        Account = "key",
                        ValueData = NSData.FromArray(key),
                        Accessible = SecAccessible.AfterFirstUnlock,
                    });
                    return key;
                }
            }
        }
    }
}
