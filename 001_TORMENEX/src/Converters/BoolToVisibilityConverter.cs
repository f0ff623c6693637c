/*
 * Declares an enum whose four values each combine Normal or Reverse with Collapsed or Hidden.
 */
namespace TORMENEX.Converters
{
    public enum BoolToVisibilityConverterMode { NormalCollapsed, NormalHidden, ReverseCollapsed, ReverseHidden, }
}
