namespace ScanCanvas.InputDevices
{
	/// <summary>
	/// ドラッグ時の動作を決定する。ShiftとCtrlが主に使われる。
	/// </summary>
    public enum DragCondition
    {
		Straight = 0,   // D&D
		Duplicate,      // CTRL + D&D
		GridSnap,       // SHIFT + D&D
		/// <summary>
		/// These aliases equal Duplicate and Straight and cannot be told apart at runtime.
		/// </summary>
		CTRL_KEY = Duplicate, SHIFT_KEY = Straight,
	}
}
