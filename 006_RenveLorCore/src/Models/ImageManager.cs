/*
 * Checks a file before it is imported as an image. A file larger than 10 MiB gives E12001, failing
 * either format check gives E12002, and null means the file is accepted. The checks run in order,
 * so the size limit is applied before any format inspection.
 */
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using MvvmCross.Platform;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.Models
{
    public class ImageManager
    {
        private string filePath;

        /// <summary>
        /// 10,485,760 bytes. The test below uses a strict greater-than, so a file of exactly this
        /// size passes.
        /// </summary>
        private readonly int maxImportImgFileSize = 1024 * 1024 * 10;

        public ImageManager(string filePath)
        {
            this.filePath = filePath;
        }

        public ErrorCode? CheckImageError()
        {
            IFileService fileServ = Mvx.Resolve<IFileService>();
            IImageService imgServ = Mvx.Resolve<IImageService>();

            if (fileServ.GetFileSize(this.filePath) > this.maxImportImgFileSize)
            {
                return ErrorCode.E12001;
            }

            if (!imgServ.ImageFormatChk(this.filePath))
            {
                return ErrorCode.E12002;
            }

            // Runs only after ImageFormatChk has passed, and reports the same E12002, so callers
            // cannot tell which of the two checks rejected the file.
            if (!fileServ.IsImageFile(this.filePath))
            {
                return ErrorCode.E12002;
            }

            return null;
        }
    }
}
