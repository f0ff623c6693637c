/*
 * Wraps System.IO file and directory operations and turns most failures into null, false, 0 or an
 * error code instead of exceptions, and opens PDFs through NSWorkspace. Most methods check that
 * the file exists first, so a missing file and an unreadable one give the same result.
 * WriteAllText catches nothing, so its exceptions reach the caller. ReturnValue results are built
 * from plain bool and ErrorCode values.
 */
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using System;
using System.IO;

namespace RenveLor.Mac.Services
{
    public class FileService : FileServiceBase
    {
        public override bool ExistFile(string path)
        {
            return File.Exists(path);
        }

        public override string ReadAllText(string path)
        {
            // Null is returned both for a missing file and for a read that throws, so callers
            // cannot tell the two apart.
            if (!ExistFile(path))
            {
                return null;
            }

            try
            {
                return File.ReadAllText(path);
            }
            catch
            {
                return null;
            }
        }
        public override void WriteAllText(string path, string content)
        {
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// (Overridable) 
        /// (Helper Function) Copy the contents of file(path:srcPath) to another file(path:dstPath) 
        /// </summary>
        /// <param name="srcPath">The source path.</param>
        /// <param name="dstPath">The destination path.</param>
        /// <returns>bool: true：success. false：fail </returns>
        public override ReturnValue CopyFile(string srcPath, string dstPath)
        {
            // source file does not exist, return error.
            if (!ExistFile(srcPath)) { return false; }

            try
            {
                // The third argument overwrites an existing destination file.
                File.Copy(srcPath, dstPath, true);
                return true;
            }
            catch (IOException)
            {
                // I/O and permission failures both map to the same error code, while any other
                // exception becomes plain false.
                return (ErrorCode.FactoryValueSaveFailedByNoAuth);
            }
            catch (UnauthorizedAccessException)
            {
                return (ErrorCode.FactoryValueSaveFailedByNoAuth);
            }
            catch
            {
                return false;
            }
        }

        public override bool DeleteFile(string path)
        {
            if (!ExistFile(path))
            {
                return false;
            }

            try
            {
                File.Delete(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public override byte[] ReadAllByte(string path)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // The buffer is sized from the stream length up front; ReadExactly throws if
                    // fewer bytes arrive, and that becomes null like any other failure.
                    byte[] bytes = new byte[fs.Length];
                    fs.ReadExactly(bytes, 0, bytes.Length);
                    return bytes;
                }
            }
            catch
            {
                return null;
            }
        }
        public override ReturnValue WriteAllByte(string path, byte[] data)
        {
            try
            {
                // FileMode.Create truncates an existing file, so afterwards it holds only data;
                // disposing the writer also closes the stream.
                using (BinaryWriter writer = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write)))
                {
                    writer.Write(data);
                }
                return true;
            }
            catch (IOException)
            {
                return (ErrorCode.FactoryValueSaveFailedByNoAuth);
            }
            catch (UnauthorizedAccessException)
            {
                return (ErrorCode.FactoryValueSaveFailedByNoAuth);
            }
            catch
            {
                return false;
            }
        }
        public override long GetFileSize(string path)
        {
            if (!ExistFile(path))
            {
                // A missing or unreadable file reports 0, the same as an empty file.
                return 0;
            }

            try
            {
                return new FileInfo(path).Length;
            }
            catch
            {
                return 0;
            }
        }
        public override bool CreateDirectory(string path)
        {
            // An existing directory counts as success.
            if (Directory.Exists(path))
            {
                return true;
            }
            else
            {
                try
                {
                    Directory.CreateDirectory(path);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public override bool ShowPDF(string path)
        {
            if (!ExistFile(path))
            {
                return false;
            }
            // The result is whether NSWorkspace reports that it opened the file with its default
            // application.
            return NSWorkspace.SharedWorkspace.OpenFile(path);
        }
    }
}
