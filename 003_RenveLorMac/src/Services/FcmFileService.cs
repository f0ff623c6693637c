/*
 * Reads and writes FCM files for the core layer. Loading opens the path and parses it through a
 * BinaryReader, returning null on any exception. Saving creates or truncates the file, gets the
 * app version from the resolved environment service and a thumbnail from the manager, and writes
 * through an FcmxFile conversion; any exception becomes a FileCannotCreate result.
 */
using RenveLor.Core.Services;
using System.IO;
using ScanCanvas;
using Foundation;
using AppKit;
using RenveLor.Core.Models;
namespace RenveLor.Mac.Services
{
    public class FcmFileService : IFcmFileService
    {
        public ScanCanvas.Fcm.FcmFile LoadFcmDataFromFile(string path)
        {
            FileStream stream = null;
            try
            {
                stream = File.OpenRead(path);
                using (var reader = new BinaryReader(stream))
                {
                    // The reader now owns the stream and disposes it at the end of the using
                    // block, so the local is cleared to keep the finally block from disposing it a
                    // second time.
                    stream = null;
                    return ScanCanvas.Fcm.FcmFile.Create(reader);
                }
            }
            catch (System.Exception)
            {

                // A missing file, a read error or a parse failure all give null, so callers must
                // check for it.
                return null;
            }
            finally
            {
                stream?.Dispose();
            }
        }

        public ScanCanvas.Fcmx.FcmExportReturnValue SaveFcmDataToFile(ScanCanvas.IManager manager, string path)
        {
            FileStream s = null;

            try
            {
                s = new FileStream(path, FileMode.Create);
                using (var writer = new BinaryWriter(s))
                {
                    // Cleared for the same reason as in loading: the writer now disposes the
                    // stream.
                    s = null;

                    var versionService = CDI.Resolve<RenveLor.Core.Services.IApplicationEnvironmentService>();
                    var version = versionService.GetAppVersionForFCM();
                    var thumbnail = manager.ThumbnailCreator.CreateFCMThumbnail();
                    return new ScanCanvas.Fcmx.FcmxFile(manager).ToFcm(writer, version, thumbnail);
                }
            }
            catch (System.Exception)
            {
                return new ScanCanvas.Fcmx.FcmExportReturnValue(ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.FileCannotCreate);
            }
            finally 
            {
                s?.Dispose();
            }
        }
    }
}
