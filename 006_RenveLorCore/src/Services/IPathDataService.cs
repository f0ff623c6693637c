/*
 * Contract that turns a free-form object into DrawingPath data.
 */
using TORMENEX.Core.Model;
using ScanCanvas;

namespace RenveLor.Core.Services
{
    public interface IPathDataService
    {
        DrawingPath GetPathData(IFreeForm freeform);
    }
}
