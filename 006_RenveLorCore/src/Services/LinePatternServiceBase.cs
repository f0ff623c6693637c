/*
 * Builds the list of line patterns to display: one entry for each LinePattern value returned by
 * EnumExtension.GetValues. Each entry pairs the enum value with a dash array looked up in a static
 * table, and the subclass turns that array into a platform object through ConvertPatternToNative.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Geometry;

namespace RenveLor.Core.Services
{
    public abstract class LinePatternServiceBase : ILinePatternService
    {
        public List<LinePatternDisplayInfo> GetLinePatternDisplayInfoList()
        {
            return EnumExtension.GetValues<LinePattern>().Select(GetLinePatternDisplayInfo).ToList();
        }

        protected abstract object ConvertPatternToNative(double[] pattern);

        private LinePatternDisplayInfo GetLinePatternDisplayInfo(LinePattern linePattern)
        {
            var dashPattern = MMToPixel(1, 0);
            dashPatternDictionary.TryGetValue(linePattern, out dashPattern);
            return new LinePatternDisplayInfo()
            {
                LinePattern = linePattern,
                DashPattern = ConvertPatternToNative(dashPattern),
            };
        }

        /// <summary>
        /// The table is built once, when the type is initialised. Each array holds the listed
        /// values passed one by one through UnitConverter.MMToPixel; for example, DashedLine3_6
        /// becomes { MMToPixel(3), MMToPixel(6) }.
        /// </summary>
        private static Dictionary<LinePattern, double[]> dashPatternDictionary = new Dictionary<LinePattern, double[]>
        {
            { LinePattern.Line, MMToPixel(1, 0) },
            { LinePattern.DashedLine1_1, MMToPixel(1, 1) },
            { LinePattern.DashedLine1_3, MMToPixel(1, 3) },
            { LinePattern.DashedLine3_1, MMToPixel(3, 1) },
            { LinePattern.DashedLine3_3, MMToPixel(3, 3) },
            { LinePattern.DashedLine3_6, MMToPixel(3, 6) },
            { LinePattern.DashedLine9_3, MMToPixel(9, 3) },
            { LinePattern.DashedLine3_9, MMToPixel(3, 9) }
        };

        private static double[] MMToPixel(params double[] values)
        {
            return values.Select(UnitConverter.MMToPixel).ToArray();
        }
    }
}
