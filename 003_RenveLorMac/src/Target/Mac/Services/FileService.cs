/*
 * Writes files and opens PDFs for the shared file service base on the Mac. Writing goes through
 * NSData so that Cocoa write error codes can be mapped to the app's return values.
 */
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using Foundation;

namespace RenveLor.Mac.Services
{
    public class FileService : FileServiceBase
    {
        public override ReturnValue WriteAllByte(string path, byte[] data)
        {
            try
            {
                NSError e;
                var nsdata = NSData.FromArray(data);
                if (nsdata.Save(path, true, out e))
                    return true;

                // No-permission, out-of-space and invalid-name write errors are all reported as
                // DiskFull; any other failed save, or a thrown exception, becomes plain false.
                if ((e?.Code == 513 /*NSFileWriteNoPermissionError*/) ||
                    (e?.Code == 640 /*NSFileWriteOutOfSpaceError*/) ||
                    (e?.Code == 642 /*	NSFileWriteInvalidFileNameError*/)
                   )
                    return ErrorCode.DiskFull;
                return false;
            }
            catch
            {
                return false;
            }
        }

        public override bool ShowPDF(string path)
        {
            if (!ExistFile(path))
            {
                return false;
            }

            return NSWorkspace.SharedWorkspace.OpenFile(path);
        }
    }
}
