/*
 * Three values, 0 to 2; the uppercase and short names are aliases, so COMPLETE equals
 * ByRotatingAnyAngle.
 */
namespace ScanCanvas
{
	public enum RearrangeType
	{
		ByRotatingAnyAngle,
		ByRotating0or180,
		WithoutRotating,
		RotateAnyAngle = ByRotatingAnyAngle, COMPLETE = ByRotatingAnyAngle, Rotate0Or180 = ByRotating0or180, DOUBLE_OR_RIGHT_ANGLE = ByRotating0or180, WithoutRotate = WithoutRotating, WITHOUT_ROTATION = WithoutRotating,
	}
}
