/*
 * Plain settings holder for a proxy: mode, address, port, user credentials and domain.
 */
namespace RenveLor.Core.Utils
{
    public class ProxyInformation
    {
        public ProxyMode Mode { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }
}
