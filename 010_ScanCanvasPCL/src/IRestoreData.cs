/*
 * Holds path figures and a six-value matrix tuple, passed to ChangeAngleAndFigures on figures and
 * free forms.
 */
namespace ScanCanvas
{
    using ScanCanvas.Figure;
    using System;
    using Tuple = System.Tuple<double, double, double, double, double, double>;

    public interface IRestoreData
    {
        PathSegmentCollections Figures { get; }
        Tuple Matrix { get; }
    }
}
