namespace ScanCanvas
{
	public enum RearrangeType
	{
		ByRotatingAnyAngle,
		ByRotating0or180,
		WithoutRotating,
	}
}
