// Working replacement for PCLStorage (not served here), over System.IO: only the members the program calls.
namespace PCLStorage
{
    public enum FileAccess
    {
        Read,
        ReadAndWrite
    }

    public interface IFolder
    {
        string Path { get; }
    }

    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
