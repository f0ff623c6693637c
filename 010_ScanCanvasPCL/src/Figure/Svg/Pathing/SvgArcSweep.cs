namespace ScanCanvas.Figure.Svg.Pathing
{
    /// <summary>
    /// Negative is 0 and Positive is 1, matching SVG's sweep flag.
    /// </summary>
    public enum SvgArcSweep
    {
        Negative,
        Positive
    }
}
