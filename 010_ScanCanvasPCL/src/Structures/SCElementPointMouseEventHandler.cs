namespace ScanCanvas.Structures
{
	/// <summary>
	/// Points of selection frame 線分の編集を行うポイント郡
	/// </summary>
	public delegate void SCElementPointMouseEventHandler(object sender, SCElementPointMouseEventArgs e);
}
