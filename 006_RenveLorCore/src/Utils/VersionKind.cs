/*
 * Names three version components: Major 0, Minor 1 and Build 2.
 */
namespace RenveLor.Core.Utils
{
    public enum VersionKind
    {
        Major,
        Minor,
        Build,
    }
}
