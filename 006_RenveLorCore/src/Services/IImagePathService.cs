/*
 * Maps an ImageResourceTypes value to an image path string.
 */
namespace RenveLor.Core.Services
{
    public interface IImagePathService
    {
        string GetImagePath(ImageResourceTypes type);
    }
}
