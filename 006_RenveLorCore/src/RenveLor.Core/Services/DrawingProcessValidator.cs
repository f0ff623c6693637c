using ScanCanvas.Figure;
using ScanCanvas.Operations;
using ScanCanvas.Serialize.SerializeFileFormat.Label;

namespace RenveLor.Core.Services
{
    public class DrawingProcessValidator
    {
        public DrawingProcessValidator()
        {
        }
    }
}
