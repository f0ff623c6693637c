/*
 * Pairs a LinePattern value with an untyped dash pattern object.
 */
namespace RenveLor.Core.Services
{
    public class LinePatternDisplayInfo
    {
        public LinePattern LinePattern { get; set; }
        public object DashPattern { get; set; }
    }
}
