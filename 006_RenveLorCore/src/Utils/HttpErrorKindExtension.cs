/*
 * Maps transport-level HTTP failure kinds to application error codes, so network failures can be
 * shown through the same message lookup as other codes; any unlisted kind yields
 * ErrorCode.Unknown, which CommandUtil's lookup treats as a warning because its name does not
 * start with "E".
 */
using RenveLor.Core.Models;

namespace RenveLor.Core.Utils
{
    public static class HttpErrorKindExtension
    {
        public static ErrorCode GetAppErrorCode(this HttpErrorKind kind)
        {
            switch (kind)
            {
                case HttpErrorKind.HEK_CONNECT_FAILED:
                    return ErrorCode.E00003;
                case HttpErrorKind.HEK_NO_NETWORK:
                    return ErrorCode.E00004;
                case HttpErrorKind.HEK_PROXY_AUTHENTIFICATION:
                    return ErrorCode.E00005;
                case HttpErrorKind.HEK_TIMOUT:
                    return ErrorCode.E00006;
                case HttpErrorKind.HEK_FAILED_TO_SAVE_DOWNLOADED_FILE:
                    return ErrorCode.E00002;
                default:
                    return ErrorCode.Unknown;
            }
        }
    }
}
