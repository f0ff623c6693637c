/*
 * Gathers a snapshot of platform and user details into two read-only objects, which GetSystemInfo
 * bundles together. Platform data comes from Foundation.NSProcessInfo and Environment, and user
 * data comes from the current cultures and Environment. Each type's ToString renders one "Name:
 * value" line per property, and LogOutput writes that text into the header of every new log file.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace CYROVIA
{
    /// <summary>
    /// Only GetSystemInfo can create an instance because the constructor is private, and the
    /// properties cannot be changed from outside once set.
    /// </summary>
    public class SystemInfo
    {
        public  PlatformInfo PlatformInfo { get; private set; }
        public  UserInfo UserInfo { get; private set; }

        private SystemInfo()
        {
        }

        public static SystemInfo GetSystemInfo()
        {
            return new SystemInfo()
            {
                PlatformInfo = GetPlatformInfo(),
                UserInfo = GetUserInfo()
            };
        }

        /// <summary>
        /// Builds the platform name from PlatformID.MacOSX, the NSProcessInfo operating system name
        /// in parentheses, and its version string. The major and minor numbers come from
        /// Environment.OSVersion.
        /// </summary>
        private static PlatformInfo GetPlatformInfo()
        {
            //PlatformName
            string platformName = string.Format("{0}({1}) {2}", PlatformID.MacOSX, Foundation.NSProcessInfo.ProcessInfo.OperatingSystemName, Foundation.NSProcessInfo.ProcessInfo.OperatingSystemVersionString);

            // Version
            string majorVersion = Environment.OSVersion.Version.Major.ToString();
            string minorVersion = Environment.OSVersion.Version.Minor.ToString();

            //CPUName
            string cpuName = "";

            //MemorySize
            string memorySize = "";

            //MacAddressList
            List<string> macAddressList = new List<string> ();
            macAddressList.Add("00000000");

            return new PlatformInfo(
                platformName,
                majorVersion,
                minorVersion,
                cpuName,
                memorySize,
                macAddressList,
                Environment.Is64BitOperatingSystem);
        }

        /// <summary>
        /// Each lookup is wrapped on its own, so one failure leaves only that field null instead of
        /// losing the whole record.
        /// </summary>
        private static UserInfo GetUserInfo()
        {
            string locale = null;
            try
            {
                locale = CultureInfo.CurrentUICulture.ToString();
            }
            catch {}
            string language = null;
            try
            {
                language = CultureInfo.CurrentCulture.ToString();
            }
            catch {}

            bool? admin = null;
            try
            {
                admin = true;
            }
            catch {}


            string userName = null;
            try
            {
                userName = Environment.UserName;
            }
            catch { }

            string machineName = null;
            try
            {
                machineName = Environment.MachineName;
            }
            catch { }

            return new UserInfo(userName, locale, language, machineName, admin);
        }

        /// <summary>
        /// Concatenates the platform section and then the user section, each of which already ends
        /// with a newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(this.PlatformInfo.ToString());
            builder.Append(this.UserInfo.ToString());

            return builder.ToString();
        }
    }

    /// <summary>
    /// Holds platform details, which can be set only through the constructor.
    /// </summary>
    public class PlatformInfo
    {
        public string PlatformName { get; private set; }
        public string MajorVersion { get; private set; }
        public string MinorVersion { get; private set; }
        public string CPUName { get; private set; }
        public string MemorySize { get; private set; }
        public List<string> MacAddressList { get; private set; }
        public bool Is64BitOperatingSystem { get; private set; }

        public PlatformInfo(string platformName, string majorVersion, string minorVersion, string cpuName, string memorySize, List<string> macAddressList, bool is64BitOperatingSystem)
        {
            PlatformName = platformName;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            CPUName = cpuName;
            MemorySize = memorySize;
            MacAddressList = macAddressList;
            Is64BitOperatingSystem = is64BitOperatingSystem;
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("PlatformName: " + PlatformName);
            builder.AppendLine("MajorVersion: " + MajorVersion);
            builder.AppendLine("MinorVersion: " + MinorVersion);
            builder.AppendLine("CPUName: " + CPUName);
            builder.AppendLine("MemorySize: " + MemorySize);
            // Each entry is followed by a comma, so entries a and b print as "a,b," before the
            // line ends; a null list prints the label alone.
            builder.Append("MacAddressList: ");
            if (MacAddressList != null)
            {
                foreach (var mac in MacAddressList)
                builder.Append(mac + ",");
            }
            builder.Append(Environment.NewLine);
            builder.AppendLine("Is64BitOperatingSystem: " + Is64BitOperatingSystem.ToString());

            return builder.ToString();
        }
    }

    /// <summary>
    /// Holds user details; any field may be null when its lookup failed.
    /// </summary>
    public class UserInfo
    {
        public string UserName { get; private set; }
        public string Locale { get; private set; }
        public string Language { get; private set; }
        public string MachineName { get; private set; }
        public bool? Admin { get; private set; }

        public UserInfo(string userName, string locale, string language, string machineName, bool? admin)
        {
            UserName = userName;
            Locale = locale;
            Language = language;
            MachineName = machineName;
            Admin = admin;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("UserName: " + UserName);
            builder.AppendLine("Locale: " + Locale);
            builder.AppendLine("Language: " + Language);
            builder.AppendLine("MachineName: " + MachineName);
            // A null Admin adds nothing after the label, because concatenating a null nullable
            // bool gives an empty string.
            builder.AppendLine("Admin: " + Admin);

            return builder.ToString();
        }
    }
}
