/*
 * Contract that maps a string key to an image path string.
 */
namespace RenveLor.Core.Services
{
    public interface IPathService
    {
        string GetImagePath(string key);
    }
}
