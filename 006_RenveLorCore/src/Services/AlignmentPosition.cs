namespace RenveLor.Core.Services
{
	/// <summary>
	/// Aliases share numeric values, so a switch can list only one name for each value.
	/// </summary>
	public enum AlignmentPosition
	{
		Left = 0,
		Right = 1,
		Top = 2,
		Bottom = 3,
		CenterX = 4,
		CenterY = 5,
		Horizontal = 6,
		Vertical = 7,
		// the names the Mac views use (after the names above, which are the ones ToString gives)
		HCenter = CenterX,
		Centering = CenterX,
		VCenter = CenterY,
		Middle = CenterY,
		HakedHCenter = Horizontal,
		HakedVCenter = Vertical,
	}
}
