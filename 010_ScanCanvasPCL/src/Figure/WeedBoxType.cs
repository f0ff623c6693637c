/*
 * The aliases collapse to three values: the offset names are 0, FixedSize, Rectangular and
 * FreeForm are 1, and Recursive is 2.
 */
namespace ScanCanvas.Figure
{
	public enum WeedBoxType
	{
		EXTERNAL_OFFSET,
		FIXED_SIZE,
		RECURSIVE,
		ExternalOffset = EXTERNAL_OFFSET, Offset = EXTERNAL_OFFSET, OFFSET = EXTERNAL_OFFSET, ENVELOPE = EXTERNAL_OFFSET, WBT_SpaceSpecification = EXTERNAL_OFFSET, FixedSize = FIXED_SIZE, Rectangular = FIXED_SIZE, FreeForm = FIXED_SIZE, WBT_RectSpecification = FIXED_SIZE, Recursive = RECURSIVE,
	}
}
