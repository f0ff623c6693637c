using System;

namespace ScanCanvas.Structures
{
    /// <summary>
    /// ScanCanvas のキーイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCKeyEventHandler(object sender, SCKeyEventArgs e);

    /// <summary>
    /// ScanCanvas のマウスイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCMouseEventHandler(object sender, SCMouseEventArgs e);

    /// <summary>
    /// ScanCanvas のサイズ変更イベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCSizeChangedHandler(object sender, SCSizeChangedArgs e);

    /// <summary>
    /// ScanCanvas のスクロールイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void ScrollChangedEventHandler(object sender, ScrollChangedEventArgs e);

    /// <summary>
    /// ScanCanvas のルーティングイベントのデリゲート
    /// </summary>
    public delegate void SCRoutedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// ScanCanvas のオブジェクトイベントのデリゲート
    /// </summary>
    public delegate void SCObjectEventHandler(object sender, SCObjectArgs e);

    /// <summary>
    /// ScanCanvas のQeuryCursorイベントのデリゲート
    /// </summary>
    public delegate void SCQueryCursorEventHandler(object sender, SCQueryCursorEventArgs e);

    /// <summary>
    /// ScanCanvas の SelectionFrame の移動エリアのマウスイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCSelectionFrameMoveAreaMouseEventHandler(object sender, SCSelectionFrameMoveAreaMouseEventArgs e);

    /// <summary>
    /// ScanCanvas の SelectionFrame の点オブジェクトのマウスイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCSelectionFramePointMouseEventHandler(object sender, SCSelectionFramePointMouseEventArgs e);

    /// <summary>
    /// ScanCanvas の SelectionFrame のPathFittingの点オブジェクトのマウスイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCSelectionFramePathFittingPointMouseEventHandler(object sender, SCSelectionFramePathFittingPointMouseEventArgs e);

    /// <summary>
    /// ScanCanvas の SelectionFrame の回転支点のマウスイベントのデリゲート
    /// </summary>
    /// <param name="sender">イベント発生元</param>
    /// <param name="e">イベントの引数</param>
    public delegate void SCSelectionFrameRotationPointMouseEventHandler(object sender, SCSelectionFrameRotationPointMouseEventArgs e);
}
