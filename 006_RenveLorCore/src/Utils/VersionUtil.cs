/*
 * Compares dotted version strings by turning each into a System.Version, padded or cut to the
 * requested depth. Those comparisons decide whether an update is available or required. The app's
 * own version always comes from IApplicationEnvironmentService.
 */
using RenveLor.Core.Models;
using System;
using RenveLor.Core.Services;
namespace RenveLor.Core.Utils
{
    public class VersionUtil
    {
        private const char delimiter = '.';

        /// <summary>
        /// アップデータチェックURLから返却されたバージョン情報と現行バージョンを比較して、
        /// 新しいバージョンがあれば True を返す
        /// </summary>
        public static bool IsNewerUpdaterAvailable(string serverVersion)
        {
            var ret = false;

            // Compared at Build depth, so the result is true only when the app is strictly older;
            // an equal or newer app version gives false.
            if (CompareVersion(CDI.Resolve<IApplicationEnvironmentService>().GetAppVersionString(), serverVersion, VersionKind.Build) < 0)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// バージョン情報を比較する
        /// </summary>
        /// <returns>-1 : version1が小さい, 0 : 同じ, 1 : version2が小さい</returns>
        /// <param name="version1">比較元</param>
        /// <param name="version2">比較先</param>
        /// <param name="compareTarget">比較方法 (Build : 全項目で比較, Minor : メジャー、マイナーを比較)</param>
        public static int CompareVersion(string version1, string version2, VersionKind compareTarget)
        {
            // Splits on '.'. A null argument throws, and Version throws for parts that aren't
            // numbers, because no exception is caught here.
            var versionParams1 = getVersion(version1.Split(delimiter), compareTarget);
            var versionParams2 = getVersion(version2.Split(delimiter), compareTarget);
            return versionParams1.CompareTo(versionParams2);
        }

        /// <summary>
        /// バージョン型 (1.1.1) に変換する。 文字列とのVersion型同士の比較が面倒だったためこのメソッドを追加
        /// </summary>
        private static Version getVersion(string[] versionNumbers, VersionKind target)
        {
            // The first element is always kept. Major adds ".0" because Version needs at least two
            // parts, so "3.7.2" becomes "3.0".
            string versionString = versionNumbers[0];
            if (target == VersionKind.Major)
            {
                // 1. を設定
                versionString = string.Format("{0}.0", versionString);
            }
            else
            {
                for (int i = 1; i <= (int)target; ++i)
                {
                    string versionNum = versionNumbers.Length <= i ? "0" : versionNumbers[i];
                    versionString = string.Format("{0}.{1}", versionString, versionNum);
                }
            }
            return new Version(versionString);
        }

        /// <summary>
        /// 最小バージョンよりも自身のバージョンが古いかどうか
        /// </summary>
        /// <returns>Trueで強制バージョンアップ、Falseで通常どおり</returns>
        public static bool IsMondatoryUpdateAvailable(string minVersion)
        {
            // メジャーバージョンが小さい場合
            var appVersion = CDI.Resolve<IApplicationEnvironmentService>().GetAppVersionString();
            // Major, minor and build are compared in turn, and the first depth that differs
            // decides. An app version below the minimum at that depth means the update is forced.
            var minCompare = CompareVersion(appVersion, minVersion, VersionKind.Major);
            if(minCompare != 0) 
            {
                return minCompare < 0; 
            }
            
            // マイナーバージョンが小さい場合
            minCompare = CompareVersion(appVersion, minVersion, VersionKind.Minor);
            if (minCompare != 0)
            {
                return minCompare < 0;
            }
            
            // ビルドバージョンが小さい場合
            minCompare = CompareVersion(appVersion, minVersion, VersionKind.Build);
            // Reached only when major and minor match; a tie at build level returns false.
            return minCompare != 0 && minCompare < 0;
        }
    }
}
