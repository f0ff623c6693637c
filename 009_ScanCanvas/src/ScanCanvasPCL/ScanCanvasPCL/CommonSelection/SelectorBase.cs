/*
 * Tracks a rubber-band selection rectangle on a selection panel. Start records the anchor and adds
 * a zero-size shape, Update resizes it once the pointer has moved far enough, and End reads its
 * bounds, removes it and passes the bounds on. Subclasses react through the DoStart, DoUpdate and
 * DoEnd hooks, which are called in that order during one drag. Start must come before Update and
 * End, because they rely on the anchor and shape it sets up.
 */
namespace ScanCanvas.Selection
{
    using ScanCanvas.Canvas;
    using ScanCanvas.Global;
    using ScanCanvas.Structures;
    using System;
    using System.Windows.Controls;
    using System.Windows.Shapes;

    public class SelectorBase : ISelectorForTool
    {
        /// <summary>
        /// Squared threshold, so Update can compare it with dx*dx+dy*dy without a square root: a
        /// move of (3,3) gives 18 and starts the drag, while (2,3) gives 13 and is ignored.
        /// </summary>
        private const double DragDistance = 4.0 * 4.0;
        /// <summary>
        /// 選択用のキャンバスを取得します。
        /// </summary>
        protected ISelectionCanvasContainer Container { get; private set; }
        /// <summary>
        /// 選択用キャンバスを取得します。
        /// </summary>
        protected Panel SelectionCanvas { get; private set; }
        /// <summary>
        /// 表示用画面を取得します。
        /// </summary>
        protected Panel CanvasView { get; private set; }
        /// <summary>
        /// 選択領域を表現する四角を取得します。
        /// </summary>
        protected Shape SelectingRect { get; private set; }
        /// <summary>
        /// 選択領域表現用四角のX座標の始点を取得します。
        /// </summary>
        protected double StartX { get; private set; }
        /// <summary>
        /// 選択領域表現用四角のY座標の始点を取得します。
        /// </summary>
        protected double StartY { get; private set; }
        /// <summary>
        /// ドラッグが始まったかを表す値を取得します。
        /// </summary>
        public bool IsStart { get; private set; }
        /// <summary>
        /// SelectorBaseクラスのコンストラクタです。
        /// </summary>
        /// <param name="container">選択用キャンバスを指定します。</param>
        /// <param name="canvasView">表示用画面を指定します。</param>
        /// <param name="selectionCanvas">選択用キャンバスを指定します。</param>
        /// <param name="selectingRect">選択領域表現用四角を指定します。</param>
        public SelectorBase(SelectionCanvasContainer container, Panel canvasView, Panel selectionCanvas, Shape selectingRect)
        {
            Container = container;
            CanvasView = canvasView;
            SelectionCanvas = selectionCanvas;
            SelectingRect = selectingRect;
        }
        /// <summary>
        /// 選択を開始します。
        /// </summary>
        /// <param name="pos">開始位置を指定します。</param>
        public void Start(DoublePoint pos)
        {
            // When selection is disabled, no shape is added and the anchor keeps its previous
            // value.
            if (!Container.EnableSelection) return;

            // Clearing IsStart here makes every new drag cross the distance threshold again before
            // DoStart runs.
            IsStart = false;
            StartX = pos.X;
            StartY = pos.Y;
            SelectingRect.Width = 0;
            SelectingRect.Height = 0;
            Container.AddShape(SelectingRect, StartX, StartY);
        }
        /// <summary>
        /// 選択範囲を更新します。
        /// </summary>
        /// <param name="pos">選択範囲を指定します。</param>
        public void Update(DoublePoint pos)
        {
            if (!Container.EnableSelection) return;

            //ここでドラッグが始まったかどうかをドラッグ距離があるかどうかで判断
            //が静止状態でもサンプリングは届くので、ドラッグ距離のチェックをしている
            //まだドラッグ中ではない時はreturnする
            if (!IsStart)
            {
                var d = pos.X - StartX;
                var d2 = pos.Y - StartY;
                // Updates that stay within four units of the anchor change nothing, so the shape
                // stays at zero size.
                if ((d * d + d2 * d2) < DragDistance) return;
                //ここにきたときにドラッグは始まっていて、現在がスタート位置だから、
                //1度Trueにすれば戻らない
                IsStart = true;
                // Runs once per drag, before the first resize of the shape.
                DoStart();
            }

            // Normalises the drag so the width and height are never negative: anchor (10,10) and
            // pointer (4,20) give x=4, y=10, w=6, h=10.
            var x = Math.Min(pos.X, StartX);
            var y = Math.Min(pos.Y, StartY);
            var w = Math.Abs(pos.X - StartX);
            var h = Math.Abs(pos.Y - StartY);
            Container.MoveShape(SelectingRect, x, y);
            SelectingRect.Width = w;//四角のサイズを更新
            SelectingRect.Height = h;
            DoUpdate(x, y, w, h);
        }
        /// <summary>
        /// 選択を終了します。
        /// </summary>
        public void End()
        {
            //左上の位置とサイズを座標から得る
            //最初に座標を取らないと次で消えてしまう
            var rect = NativeOperator.GetShapeBounds(Container.Owner.Owner, SelectingRect);
            Container.RemoveShape(SelectingRect);
            DoEnd(rect);
            // IsStart is reset only after DoEnd, so overrides can still see whether the drag
            // passed the threshold.
            IsStart = false;
        }
        protected virtual void DoStart() { }
        protected virtual void DoUpdate(double x, double y, double w, double h) { }
        protected virtual void DoEnd(Rect rect) { }
        /// <summary>
        /// Maps a point from CanvasView coordinates into SelectionCanvas coordinates.
        /// </summary>
        protected DoublePoint ConvertPoint(DoublePoint point)
        {
            return CanvasView.TranslatePoint(point.ToWinPoint(), SelectionCanvas).ToDoublePoint();
        }
    }
}
