/*
 * Reports which features are enabled on this platform as fixed answers. Most checks return true,
 * landscape art boards and ScanNCutLink return false, and USB transfer depends on the operating
 * system.
 */
using System;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class SupportFunctionService : ISupportFunctionService
    {
        public bool IsEITSupported()
        {
            return true;
        }

        public bool IsEmbossSupported()
        {
            return true;
        }

        public bool IsFoilSupported()
        {
            return true;
        }

        public bool IsImageImportSupported()
        {
            return true;
        }

        public bool IsRhinestoneSupported()
        {
            return true;
        }

        public bool IsRollFeederSupported()
        {
            return true;
        }

        public bool IsStampSupported()
        {
            return true;
        }

        public bool IsContentsCatalogSupported()
        {
            return true;
        }

        public bool IsPerforatingSupported()
        {
            return true;
        }

        public bool IsPrintToCutSupported()
        {
            return true;
        }

        /// <summary>
        /// Fixed false; IsScanNCutLinkSupported is the only other check that also returns false.
        /// </summary>
        public bool IsArtBoardLandscapeSupported()
        {
            return false;
        }

        public bool IsScanNCutLinkSupported()
        {
            return false;
        }

        public bool IsVinylBladeSupported()
        {
            return true;
        }

        /// <summary>
        /// True only on a 64-bit operating system, even when the process itself runs as 32-bit.
        /// </summary>
        public bool IsTransferUsbSupported()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
