using System;
using System.Diagnostics;
using System.IO;

using RenveLor.Core.Models;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
	public class FileService : FileServiceBase
	{
		/// <summary>
		/// Indicates whether a file exists.
		/// </summary>
		/// <param name="path">Path of target file.</param>
		/// <returns>Whether the target file exist.</returns>
		public override bool ExistFile(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// Read all text from file.
		/// </summary>
		/// <param name="path">Path of text file.</param>
		/// <returns>File text.</returns>
		public override string ReadAllText(string path)
		{
			// A missing file and a read failure both yield null, so callers cannot tell them
			// apart.
			if (!ExistFile(path)) return null;
			try
			{
				return File.ReadAllText(path);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Write all text to file.
		/// </summary>
		/// <param name="path">Path of text file.</param>
		/// <param name="content">Content for writing.</param>
		public override void WriteAllText(string path, string content)
		{
			// Unlike the other members, exceptions here reach the caller.
			File.WriteAllText(path, content);
		}

		/// <summary>
		/// Copys the file from the given source path to the given destination path.
		/// </summary>
		/// <param name="srcPath">The path of the file to be copied.</param>
		/// <param name="dstPath">The path of the destination file.</param>
		public override ReturnValue CopyFile(string srcPath, string dstPath)
		{
			if (!ExistFile(srcPath)) return false;

			try
			{
				// Overwrites an existing destination. Write and permission failures map to
				// FileWriteError; any other failure, including a missing source, returns false.
				File.Copy(srcPath, dstPath, true);
				return true;
			}
			catch (IOException) // ファイルの書き込みに失敗した場合
			{
				return ErrorCode.FileWriteError;
			}
			catch (UnauthorizedAccessException) // アクセス権がない場合
			{
				return ErrorCode.FileWriteError;
			}
			catch
			{
				return false;
			}
		}

		public override bool CreateDirectory(string path)
		{
			if (Directory.Exists(path)) return true;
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

		/// <summary>
		/// Deletes the target file.
		/// </summary>
		/// <param name="path">Path of target file.</param>
		/// <returns>Whether file deleted.</returns>
		public override bool DeleteFile(string path)
		{
			if (!ExistFile(path)) return false;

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

		/// <summary>
		/// Write all the bytes to file.
		/// </summary>
		/// <param name="path">Path of file.</param>
		/// <param name="data">Content for writing to file.</param>
		public override ReturnValue WriteAllByte(string path, byte[] data)
		{
			try
			{
				// FileMode.Create truncates an existing file before writing.
				using (var writer = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write)))
				{
					writer.Write(data);
				}
				return true;
			}
			catch (IOException) // ファイルの書き込みに失敗した場合
			{
				return ErrorCode.FileWriteError;
			}
			catch (UnauthorizedAccessException) // アクセス権がない場合
			{
				return ErrorCode.FileWriteError;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Get all the bytes from file.
		/// </summary>
		/// <param name="path">Path of file.</param>
		/// <returns>Raw data of file as byte array.</returns>
		public override byte[] ReadAllByte(string path)
		{
			try
			{
				using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					var s = new byte[stream.Length];
					// The buffer is sized from Length up front; if the file shrinks meanwhile,
					// ReadExactly throws and null is returned.
					stream.ReadExactly(s, 0, s.Length);

					return s;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the size of the target file.
		/// </summary>
		/// <param name="path">Path for taget file.</param>
		/// <returns>Size of file.</returns>
		public override long GetFileSize(string path)
		{
			// A missing file returns 0, the same as an empty file.
			if (!ExistFile(path)) return 0;
			try
			{
				var info = new FileInfo(path);
				return info.Length;
			}
			catch
			{
				return 0;
			}
		}

		public override bool ShowPDF(string path)
		{
			if (!ExistFile(path)) return false;
			Process proc = null;
			try
			{
				// UseShellExecute lets the shell open the PDF in its associated viewer; without it
				// the path would be started as an executable.
				proc = Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				// Close only releases this handle and leaves the viewer running. Start may return
				// null when an existing process takes the file.
				proc?.Close();
			}
		}
	}
}
