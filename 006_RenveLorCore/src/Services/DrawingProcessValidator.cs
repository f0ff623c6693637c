/*
 * Declares a stateless class whose only member is a parameterless constructor doing nothing.
 */
using ScanCanvas.Figure;

namespace RenveLor.Core.Services
{
    public class DrawingProcessValidator
    {
        public DrawingProcessValidator()
        {
        }
    }
}
