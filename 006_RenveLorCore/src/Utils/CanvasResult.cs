/*
 * Result codes whose names carry E-numbers that are not their values: E001_AUTH is 2 and
 * E999_MAINTENANCE is 12.
 */
namespace RenveLor.Core.Utils
{
    /// <summary>
    /// CanvasWorkspaceサーバーの応答結果 (ErrorCode E001 - E999)
    /// </summary>
    public enum CanvasResult
    {
        SUCCESS,
        ERROR_UNKNOWN,
        E001_AUTH,
        E002_WRONG_CODE,
        E003_EXPIRED,
        E004_ALREADY_LOGOUT,
        E011_REQUEST_HEADER,
        E012_REQUEST_PARAMETER,
        E021_INVALID_FILE,
        E022_SNCONLINE_NOT_REGISTERED,
        E023_SCANDATA_NOT_EXIST,
        E024_CACHEDATA_NOT_EXIST,
        E999_MAINTENANCE,

        /// <summary>
        /// Success is an alias of SUCCESS (0).
        /// </summary>
        Success = SUCCESS,
    }
}
