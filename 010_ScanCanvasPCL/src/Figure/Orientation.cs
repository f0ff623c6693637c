namespace ScanCanvas.Figure
{
	/// <summary>
	/// クリックした座標から次の座標の向きを決める
	/// 水平z=0	  X、
	/// 垂直z=90  Y、
	/// 水平垂直 XY
	/// </summary>
	public enum Orientation
	{
		/// <summary>
		/// The declared order fixes X=0, Y=1 and XY=2, so reordering changes those values.
		/// </summary>
		X, Y, XY
	}
}
