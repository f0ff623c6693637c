/*
 * Converts the app's AlignmentPosition into the ScanCanvas library's FreeFormAlignment.Position
 * with a one-to-one switch. The alias members share values with the primary names, so they map
 * through the same cases.
 */
using ScanCanvas.Figure;

namespace RenveLor.Core.Services
{
	public class AlignmentService
	{
		public static FreeFormAlignment.Position ConvertLibraryAlignmentPosition(AlignmentPosition pos)
		{
			// Any value outside the eight listed cases, such as an arbitrary integer cast to the
			// enum, falls through the switch and returns this Left default.
			FreeFormAlignment.Position alignPosition = FreeFormAlignment.Position.Left;
			switch (pos)
			{
				case AlignmentPosition.Left:
					alignPosition = FreeFormAlignment.Position.Left;
					break;
				case AlignmentPosition.CenterX:
					alignPosition = FreeFormAlignment.Position.CenterX;
					break;
				case AlignmentPosition.Right:
					alignPosition = FreeFormAlignment.Position.Right;
					break;
				case AlignmentPosition.Top:
					alignPosition = FreeFormAlignment.Position.Top;
					break;
				case AlignmentPosition.CenterY:
					alignPosition = FreeFormAlignment.Position.CenterY;
					break;
				case AlignmentPosition.Bottom:
					alignPosition = FreeFormAlignment.Position.Bottom;
					break;
				case AlignmentPosition.Horizontal:
					alignPosition = FreeFormAlignment.Position.Horizontal;
					break;
				case AlignmentPosition.Vertical:
					alignPosition = FreeFormAlignment.Position.Vertical;
					break;
			}
			return alignPosition;
		}
	}
}
