/*
 * Declares one entry placed on a mat, holding its free-form info list and bounds. AddFreeForm and
 * Remove each return a bool.
 */
namespace ScanCanvas
{
    using ScanCanvas.Arrange;
    using ScanCanvas.Structures;
    using System.Collections.Generic;

    /// <summary>
    /// IMat に一つできる情報。
    /// </summary>
    public interface IObjectInMat
    {
        IList<FreeFormInfoOnMat> FreeForms { get; }

        Rect Bounds { get; }

        bool Remove(FreeFormInfoOnMat info);

        bool AddFreeForm(IFreeForm form, int assetNo, string assetName, double assetAngle, Arranger arranger);
    }
}
