/*
 * Wraps synchronous System.IO calls in completed tasks, so code written against async file APIs
 * runs on the desktop. No real work is awaited. Errors are thrown by the call itself, before any
 * task exists, rather than stored in the returned task.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using PCLStorage;

namespace CYROVIA
{
    /// <summary>
    /// file and folder access for the shared code
    /// </summary>
    public static class FileIO
    {
        public enum FileMode
        {
            Open
        }

        public static Task<bool> FileExistsAsync(this string path)
        {
            return Task.FromResult(File.Exists(path));
        }

        public static Task<bool> FolderExistsAsync(this string path)
        {
            return Task.FromResult(Directory.Exists(path));
        }

        public static Task CreateFolderAsync(this string path)
        {
            Directory.CreateDirectory(path);
            return Task.CompletedTask;
        }

        public static Task<Stream> CreateAsync(string path)
        {
            return Task.FromResult<Stream>(File.Create(path));
        }

        public static Task<Stream> OpenAsync(string path, FileMode mode, PCLStorage.FileAccess access)
        {
            // Any access other than Read opens the file for reading and writing; the file must
            // already exist.
            var fileAccess = access == PCLStorage.FileAccess.Read ? System.IO.FileAccess.Read : System.IO.FileAccess.ReadWrite;
            return Task.FromResult<Stream>(new FileStream(path, System.IO.FileMode.Open, fileAccess));
        }

        public static Task<IFolder> GetApplicationSpecificDataFolderAsync()
        {
            // Takes the folder name from the entry assembly, or from this assembly when there is
            // none.
            string appName = (Assembly.GetEntryAssembly() ?? typeof(FileIO).Assembly).GetName().Name;
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), appName);
            // Has no effect when the folder exists, so repeated calls return the same path.
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new FileSystemFolder(path));
        }
    }
}
