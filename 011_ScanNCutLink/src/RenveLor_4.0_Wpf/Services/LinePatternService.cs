/*
 * Gives the WPF form of a dash pattern by wrapping its double array in a DoubleCollection.
 */
using System.Windows.Media;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class LinePatternService : LinePatternServiceBase
    {
        protected override object ConvertPatternToNative(double[] pattern)
        {
            return new DoubleCollection(pattern);
        }
    }
}
