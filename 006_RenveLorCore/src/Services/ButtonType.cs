/*
 * Two button identities: OK with value 0 and Cancel with value 1.
 */
namespace RenveLor.Core.Services
{
    public enum ButtonType
    {
        OK,
        Cancel,
    }
}
