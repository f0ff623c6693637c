/*
 * Checks that the Wpf USB transfer service writes an FCM byte array into the machine folder named
 * by the RENVELOR_MACHINE_DIR environment variable, and that it reports a connection failure once
 * that folder no longer exists.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using RenveLor.Core.Services;
using RenveLor.Wpf.Services;
using Xunit;

namespace RenveLor.Plugin.Wpf.Tests
{
    public class UsbTransferTests
    {
        // the native stand-in reads the process environment, which Environment.SetEnvironmentVariable does not change on Linux
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        [Fact]
        public void TransferFcmFileSendsTheBytesToTheMachineAndFailsWithoutOne()
        {
            // A GUID-named folder under the temp path keeps this run's transfer apart from others.
            var machine = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(machine);
            // The content only needs to round-trip unchanged; it includes zero bytes.
            var fcm = new byte[] { 0x46, 0x43, 0x4d, 0, 1, 2 };
            var service = new UsbTransferService();

            // The value is set through libc with overwrite set to 1, so it replaces any earlier
            // value.
            setenv("RENVELOR_MACHINE_DIR", machine, 1);
            Assert.Equal(TransferStatus.Success, service.TransferFcmFile(fcm));
            // The service writes the bytes unchanged to transfer.fcm in the machine folder.
            Assert.Equal(fcm, File.ReadAllBytes(Path.Combine(machine, "transfer.fcm")));

            // The variable still names the deleted folder, so the second transfer has no machine
            // to reach.
            Directory.Delete(machine, true);
            Assert.Equal(TransferStatus.ConnectionFail, service.TransferFcmFile(fcm));
        }
    }
}
