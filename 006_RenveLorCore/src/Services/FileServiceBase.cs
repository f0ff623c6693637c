/*
 * Implements file-type tests by extension on top of an abstract set of file-system operations that
 * subclasses must supply. Every Is...File check and AppendExtension goes through IsMatchExtension.
 * IsImageFile and IsSupportedFile simply OR the narrower checks together, so a format added to
 * IsImageFile also widens IsSupportedFile.
 */
using System;
using System.IO;
using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    public abstract class FileServiceBase : IFileService
    {
        public abstract string ReadAllText(string path);
        public abstract byte[] ReadAllByte(string path);
        public abstract void WriteAllText(string path, string content);
        public abstract ReturnValue WriteAllByte(string path, byte[] data);
        public abstract bool ExistFile(string path);
        public abstract ReturnValue CopyFile(string srcPath, string dstPath);
        public abstract bool CreateDirectory(string path);
        public abstract bool DeleteFile(string path);
        public abstract long GetFileSize(string path);
        public abstract bool ShowPDF(string path);

        public bool IsSvgFile(string path)
        {
            return IsMatchExtension(path, ".svg");
        }

        public bool IsFcmFile(string path)
        {
            return IsMatchExtension(path, ".fcm");
        }

        public bool IsFcmxFile(string path)
        {
            // Tests for .cwprj, the project extension IsSupportedFile treats as openable.
            return IsMatchExtension(path, ".cwprj");
        }

        public bool IsGifFile(string path)
        {
            return IsMatchExtension(path, ".gif");
        }

        public bool IsPngFile(string path)
        {
            return IsMatchExtension(path, ".png");
        }

        public bool IsJpgFile(string path)
        {
            return IsMatchExtension(path, ".jpg") ||
                    IsMatchExtension(path, ".jpeg");
        }

        public bool IsBmpFile(string path)
        {
            return IsMatchExtension(path, ".bmp");
        }

        public bool IsImageFile(string path)
        {
            return IsGifFile(path) ||
                    IsPngFile(path) ||
                    IsJpgFile(path) ||
                    IsBmpFile(path);
        }

        /// <summary>
        /// 開く(.cwprj)か取り込める(SVG・DXF・画像)ファイルか
        /// </summary>
        public bool IsSupportedFile(string path)
        {
            return IsFcmxFile(path) || IsSvgFile(path) || IsMatchExtension(path, ".dxf") || IsImageFile(path);
        }

        /// <summary>
        /// Path.GetExtension keeps only the last dotted part with its dot, so a.svg.bak yields .bak
        /// and ext must include the leading dot. A null path yields null, and the Equals call then
        /// throws.
        /// </summary>
        private bool IsMatchExtension(string path, string ext)
        {
            return Path.GetExtension(path).Equals(ext,
                                                    StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Appends only when the extension is absent in any letter case: design gives design.svg,
        /// design.SVG is returned as is, and design.png gives design.png.svg.
        /// </summary>
        public string AppendExtension(string path, string ext)
        {
            if (!IsMatchExtension(path, ext))
            {
                return path + ext;
            }
            return path;
        }
    }
}
