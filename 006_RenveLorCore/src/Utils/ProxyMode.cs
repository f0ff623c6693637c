/*
 * Proxy modes 0 to 2, with Direct and Noproxy both aliases of PM_NONE.
 */
namespace RenveLor.Core.Utils
{
    public enum ProxyMode
    {
        PM_AUTO,
        PM_MANUAL,
        PM_NONE,

        Auto = PM_AUTO,
        Manual = PM_MANUAL,
        None = PM_NONE,
        Direct = PM_NONE,
        Noproxy = PM_NONE,
    }
}
