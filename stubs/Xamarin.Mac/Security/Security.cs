// Plain stand-in for Xamarin.Mac's Security keychain (macOS only): generic-password records kept in a file in the
// user's folder (~/.renvelor-keychain.json), so a second start of the program finds what the first stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using Newtonsoft.Json;

namespace Security
{
    public enum SecKind
    {
        InternetPassword,
        GenericPassword,
        Certificate,
        Key,
        Identity,
    }

    public enum SecAccessible
    {
        Invalid,
        WhenUnlocked,
        AfterFirstUnlock,
        Always,
        WhenUnlockedThisDeviceOnly,
        AfterFirstUnlockThisDeviceOnly,
        AlwaysThisDeviceOnly,
    }

    public enum SecStatusCode
    {
        Success = 0,
        Param = -50,
        Allocate = -108,
        DuplicateItem = -25299,
        ItemNotFound = -25300,
    }

    public class SecRecord : NSObject
    {
        public SecRecord(SecKind secKind)
        {
            Kind = secKind;
        }

        public SecKind Kind { get; }

        public string Service { get; set; }

        public string Account { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        public SecAccessible Accessible { get; set; }

        public NSData ValueData { get; set; }

        internal bool Matches(SecRecord query)
        {
            return query.Kind == Kind && (query.Service == null || query.Service == Service) && (query.Account == null || query.Account == Account);
        }
    }

    public static class SecKeyChain
    {
        /// <summary>
        /// Description has no field here, so it is lost once records are saved and reloaded, unlike
        /// a real keychain item.
        /// </summary>
        private sealed class Entry
        {
            public SecKind Kind;
            public string Service;
            public string Account;
            public string Label;
            public SecAccessible Accessible;
            public string Value;
        }

        /// <summary>
        /// records go to a plain JSON file with values only base64-encoded, not into the encrypted
        /// macOS keychain.
        /// </summary>
        private static string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".renvelor-keychain.json");

        private static List<SecRecord> Load()
        {
            if (!File.Exists(StorePath))
            {
                return new List<SecRecord>();
            }
            var entries = JsonConvert.DeserializeObject<List<Entry>>(File.ReadAllText(StorePath)) ?? new List<Entry>();
            return entries.Select(e => new SecRecord(e.Kind) { Service = e.Service, Account = e.Account, Label = e.Label, Accessible = e.Accessible, ValueData = e.Value == null ? null : NSData.FromArray(Convert.FromBase64String(e.Value)) }).ToList();
        }

        private static void Save(List<SecRecord> records)
        {
            var entries = records.Select(r => new Entry { Kind = r.Kind, Service = r.Service, Account = r.Account, Label = r.Label, Accessible = r.Accessible, Value = r.ValueData == null ? null : Convert.ToBase64String(r.ValueData.ToArray()) });
            File.WriteAllText(StorePath, JsonConvert.SerializeObject(entries));
        }

        public static SecStatusCode Add(SecRecord record)
        {
            lock (typeof(SecKeyChain))
            {
                var records = Load();
                if (records.Any(r => r.Kind == record.Kind && r.Service == record.Service && r.Account == record.Account))
                {
                    return SecStatusCode.DuplicateItem;
                }
                records.Add(record);
                Save(records);
                return SecStatusCode.Success;
            }
        }

        public static SecStatusCode Update(SecRecord query, SecRecord newAttributes)
        {
            lock (typeof(SecKeyChain))
            {
                var records = Load();
                var found = records.Where(r => r.Matches(query)).ToList();
                if (found.Count == 0)
                {
                    return SecStatusCode.ItemNotFound;
                }
                foreach (var r in found)
                {
                    r.Account = newAttributes.Account ?? r.Account;
                    r.Service = newAttributes.Service ?? r.Service;
                    r.ValueData = newAttributes.ValueData ?? r.ValueData;
                    // Accessible is always overwritten, with Invalid when newAttributes leaves it
                    // unset, where the keychain changes only the attributes an update names.
                    r.Accessible = newAttributes.Accessible;
                }
                Save(records);
                return SecStatusCode.Success;
            }
        }

        public static SecStatusCode Remove(SecRecord record)
        {
            lock (typeof(SecKeyChain))
            {
                var records = Load();
                var removed = records.RemoveAll(r => r.Matches(record));
                Save(records);
                return removed > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
            }
        }

        public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
        {
            var found = QueryAsRecord(query, 1, out result);
            return found?.FirstOrDefault();
        }

        public static SecRecord[] QueryAsRecord(SecRecord query, int max, out SecStatusCode result)
        {
            lock (typeof(SecKeyChain))
            {
                var found = Load().Where(r => r.Matches(query)).Take(max).ToArray();
                result = found.Length > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
                return found.Length > 0 ? found : null;
            }
        }
    }
}
