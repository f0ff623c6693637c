/*
 * Bit values combine with OR: Shift plus Control is 12, and LButton plus Shift is 5.
 */
namespace ScanCanvas.InputDevices
{
	public static class InputDeviceState
	{
		public const int Normal = 0;
		public const int LButton = 1;
		public const int RButton = 2;
		public const int Shift = 4;
		public const int Control = 8;
		public const int Alt = 16;
	}
}
