/*
 * Keeps a canvas point fixed on screen while the zoom changes. A constructor records the current
 * scale and a point in canvas coordinates relative to the canvas back origin. That point is either
 * the centre of the visible work area or a given screen point. After the scale changes, Update
 * scrolls so the point returns to the middle of the work area. Dispose sets the scale back to the
 * recorded value and scrolls the same way.
 */
using ScanCanvas.Geometry;
using static ScanCanvas.Global;
using ScanCanvas.Structures;
using System;
namespace ScanCanvas.Canvas
{
	/// <summary>
	/// ズームをする前後のキャンバスサイズ、スクロール位置を操作する
	/// </summary>
	public class CanvasSettingOnZoom : IDisposable
	{
		/// <summary>
		/// マネージャー
		/// </summary>
		private ICanvasManager manager;
		/// <summary>
		/// 作業領域中心座標
		/// </summary>
		private DoublePoint center;
		//ズーム率退避
		private double scale;
		//----- プロパティ -----
		/// <summary>
		/// スクロール開始点（スクロールの増分値に代入する）
		/// </summary>
		public DoubleSize ScrollSize
		{
			// Adds the origin offset back, converts the point to screen coordinates at the current
			// scale and subtracts half the work area. With an 800 by 600 work area and the point
			// landing at (1200, 900), the scroll is (800, 600).
			get
			{
				//大きくする前の中心をズーム後のスケールで変換
				double cl = manager.ScrollView.PhysicalWorkAreaWidth / 2.0,
					ct = manager.ScrollView.PhysicalWorkAreaHeight / 2.0;
				DoublePoint fromOrigin = manager.CanvasBack.DistanceFromOrigin;
				double px = center.X + fromOrigin.X,
					py = center.Y + fromOrigin.Y;
				DoublePoint screenPos = NativeOperator.CanvasToScreen(manager.Owner, px, py);
				return new DoubleSize(screenPos.X - cl, screenPos.Y - ct);
			}
		}
		//----- コンストラクタ -----
		public CanvasSettingOnZoom(ICanvasManager canvasManager)
		{
			manager = canvasManager;
			scale = canvasManager.Scale;    //コンストラクタで退避し解放時に復帰する

			//拡大縮小の中心(拡大縮小後はこの地点が物体から動いてはならない)
			double left = manager.ScrollView.Position.X,
				top = manager.ScrollView.Position.Y,
				width = manager.ScrollView.PhysicalWorkAreaWidth,
				height = manager.ScrollView.PhysicalWorkAreaHeight,
				centerX = left + width / 2.0,
				centerY = top + height / 2.0;
			center = NativeOperator.ScreenToCanvas(manager.Owner, centerX, centerY);
			DoublePoint distPos = manager.CanvasBack.DistanceFromOrigin;
			center.X -= distPos.X;
			center.Y -= distPos.Y;

			//ScrollViewが忠実にスクロールバーを表示していない場合の補正
			bool widely = Math.Abs(manager.ScrollView.VirtualWidth - manager.ScrollView.PhysicalWidth) > 0.001;
			bool highly = Math.Abs(manager.ScrollView.VirtualHeight - manager.ScrollView.PhysicalHeight) > 0.001;
			if (widely == false)
			{
				center.X = manager.CanvasView.Width / 2.0;
			}
			if (highly == false)
			{
				center.Y = manager.CanvasView.Height / 2.0;
			}
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="canvasManager">キャンバスマネージャー</param>
		/// <param name="x">ズーム後の中心</param>
		/// <param name="y">ズーム後の中心</param>
		public CanvasSettingOnZoom(ICanvasManager canvasManager, double x, double y)
		{
			manager = canvasManager;
			scale = canvasManager.Scale;
			center = NativeOperator.ScreenToCanvas(manager.Owner, x, y);
			DoublePoint distPos = manager.CanvasBack.DistanceFromOrigin;
			center.X -= distPos.X;
			center.Y -= distPos.Y;
		}

		//----- メソッド -----
		/// <summary>
		/// スクロールのポジションを更新する
		/// </summary>
		public void Update()
		{
			DoubleSize scl = ScrollSize;
			manager.ScrollView.ScrollXY(scl.W, scl.H);
		}
		/// <summary>
		/// 現在のズームスケールをこのインスタンスが作成された時のスケールに設定しスクロールを更新する
		/// </summary>
		public void Dispose()
		{
			manager.Scale = scale;
			Update();
		}
	}
}
