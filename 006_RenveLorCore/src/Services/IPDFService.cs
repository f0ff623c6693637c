/*
 * PDF export contract; PDFManager treats the ReturnValue as success or failure.
 */
using RenveLor.Core.Models;
using ScanCanvas;

namespace RenveLor.Core.Services
{
    public interface IPDFService
    {
        ReturnValue ExportToPDF(string path, IManager manager, PDFExportMode mode);
    }
}
