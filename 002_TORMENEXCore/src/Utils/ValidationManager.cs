/*
 * Clamps a value into a range, with the maximum passed first; for example, 12 with max 10 and min
 * 0 returns 10.
 */
namespace TORMENEX.Core.Utils
{
    public static class ValidationManager
    {
        public static double ValidateRange(double value, double maxValue, double minValue)
        {
            if (value < minValue)
                return minValue;

            if (value > maxValue)
                return maxValue;

            return value;
        }
    }
}
