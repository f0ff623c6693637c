/*
 * Carries four firmware-related strings, stored by the constructor without checks and read-only
 * afterward through getter-only properties.
 */
namespace RenveLor.Core.Services
{
    public class FirmwareStatus
    {
        public string MachineNumber { get; }
        public string VersionNumber { get; }
        public string Spec { get; }
        public string Grade { get; }

        public FirmwareStatus(
            string machineNumber, string versionNumber, string spec, string grade)
        {
            this.MachineNumber = machineNumber;
            this.VersionNumber = versionNumber;
            this.Spec = spec;
            this.Grade = grade;
        }
    }
}
