/*
 * Test doubles for the settings tests: an environment that answers every setting and export path
 * with one folder, an XML serializer that reads and writes that folder's files synchronously, and
 * a reversible encoding keyed by data type and user that the activation tests rely on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using RenveLor.Core.Services;

namespace RenveLor.Core.Tests
{
    /// <summary>Platform services the settings need: a setting folder, XML files, and a reversible keyed encryption.</summary>
    internal class TestEnvironmentService : IApplicationEnvironmentService
    {
        private readonly string folder;

        public TestEnvironmentService(string folder) { this.folder = folder; }

        public string GetSettingFilePath() => folder;
        public string[] GetCommandLineArgs() => new string[0];
        public string GetAppVersionString() => "1.0.0";
        public uint GetAppVersionForFCM() => 100;
        public bool IsBetaVersion() => false;
        public string GetApplicationSettingPath() => folder;
        public string GetDefaultExportPath() => folder;
        /// <summary>
        /// File.Delete does nothing when the file is absent, but it throws when the file's folder
        /// does not exist.
        /// </summary>
        public void RemoveFileIfExists(string filePath) => File.Delete(filePath);
        public void LaunchInstaller(string path) { }
        public void ShowURL(string url) { }
        public string GetPlatform() => "test";
        public void SetAppCultureInfo(CultureInfo cultureInfo) { }
        public string GetIdentifierForUpdateCheckURL() => "test";
        public string GetLicenseString() => "";
        public bool IsLocaleMetric() => true;
    }

    internal class TestXmlSerializeService : IXmlSerializeService
    {
        public Task<T> DeserializeAsync<T>(string filePath) where T : class
        {
            using (var stream = File.OpenRead(filePath))
            {
                // Deserialization finishes before the stream is disposed, so the returned task is
                // already completed.
                return Task.FromResult((T)new XmlSerializer(typeof(T)).Deserialize(stream));
            }
        }

        public Task SerializeAsync<T>(string filePath, T obj)
        {
            // File.Create truncates an existing file, so a shorter save leaves no old bytes
            // behind.
            using (var stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>Encrypted text is bound to the key (device + user); another key decrypts to "".</summary>
    internal class TestProtectedDataService : IProtectedDataService
    {
        /// <summary>
        /// This is only Base64 of type, user and data joined by bars: for user user1 and data True,
        /// the encoded text is the type name followed by |user1|True.
        /// </summary>
        public string GetEncryptedString(ProtectedDataType type, string data, string user) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(type + "|" + user + "|" + data));

        public string GetDecryptedString(ProtectedDataType type, string data, string user)
        {
            var prefix = type + "|" + user + "|";
            var text = Encoding.UTF8.GetString(Convert.FromBase64String(data));
            // A type or user other than the one used to encode fails the prefix check and yields
            // an empty string; input that is not Base64 throws in FromBase64String.
            return text.StartsWith(prefix) ? text.Substring(prefix.Length) : "";
        }
    }
}
