using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// FreeFormを構成する要素。
    /// </summary>
    public class FreeFormElement
    {
        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスのボタンがを押したことを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseDown;

        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスのボタンが放されたことを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseUp;

        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスのポインタが要素内で移動していることを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseMove;

        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスのポインタが要素の境界に入っているときを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseEnter;

        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスのポインタが要素の境界から離れていることを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseLeave;

        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスの右ボタンを押したことを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseRightButtonDown;

        /// <summary>
        /// <see cref="SCElementPoint"/>で引数付きマウスの右ボタンが放されているときを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementPointMouseEventHandler ElementPointMouseRightButtonUp;

        /// <summary>
        /// <see cref="SCElementLine"/>で引数付きマウスのを押したことを処理するイベントハンドラを定義します。
        /// </summary>
        public event SCElementLineMouseEventHandler ElementLineMouseDown;

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスのボタンが押した時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseDown(object sender, SCElementPointMouseEventArgs e)
        {
            // With no subscriber this does nothing. sender is passed through unchanged, so
            // handlers receive the SCElementPoint that raised the event, not this FreeFormElement.
            if (ElementPointMouseDown != null)
            {
                ElementPointMouseDown(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスのボタンが放された時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseUp(object sender, SCElementPointMouseEventArgs e)
        {
            // Handlers run synchronously on the caller's thread in subscription order; an
            // exception from one stops the rest and propagates back to the caller.
            if (ElementPointMouseUp != null)
            {
                ElementPointMouseUp(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスのポインタが要素内で移動した時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseMove(object sender, SCElementPointMouseEventArgs e)
        {
            // No filtering or throttling is done here; every move reported by the point reaches
            // every handler.
            if (ElementPointMouseMove != null)
            {
                ElementPointMouseMove(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスのポインタが要素の境界に入った時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseEnter(object sender, SCElementPointMouseEventArgs e)
        {
            // Enter and leave are relayed independently; no pairing is tracked, so a leave can
            // arrive with no earlier enter.
            if (ElementPointMouseEnter != null)
            {
                ElementPointMouseEnter(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスのポインタが要素の境界から離れた時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseLeave(object sender, SCElementPointMouseEventArgs e)
        {
            // Same relay as enter; this element keeps no hover state of its own.
            if (ElementPointMouseLeave != null)
            {
                ElementPointMouseLeave(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスの右ボタンを押した時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseRightButtonDown(object sender, SCElementPointMouseEventArgs e)
        {
            // Right-button events are separate from ElementPointMouseDown and ElementPointMouseUp;
            // a right click is never relayed through those here.
            if (ElementPointMouseRightButtonDown != null)
            {
                ElementPointMouseRightButtonDown(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementPoint"/>で<see cref="SCElementPointMouseEventArgs"/>のマウスの右ボタンが放されたときにイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementPoint"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementPointMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementPointMouseRightButtonUp(object sender, SCElementPointMouseEventArgs e)
        {
            // Like the right-button down relay, this passes the original
            // SCElementPointMouseEventArgs to handlers without copying or changing them.
            if (ElementPointMouseRightButtonUp != null)
            {
                ElementPointMouseRightButtonUp(sender, e);
            }
        }

        /// <summary>
        /// <see cref="SCElementLine"/>で<see cref="SCElementLineMouseEventArgs"/>のマウスのボタンが押した時にイベントを発生します。
        /// </summary>
        /// <param name="sender">イベント処理を要求した<see cref="SCElementLine"/>のインスタンス。</param>
        /// <param name="e"><see cref="SCElementLineMouseEventArgs"/>を格納したインスタンス。</param>
        public void OnElementLineMouseDown(object sender, SCElementLineMouseEventArgs e)
        {
            // Line events use their own handler type and arguments; mouse down is the only event
            // relayed for SCElementLine.
            if (ElementLineMouseDown != null)
            {
                ElementLineMouseDown(sender, e);
            }
        }
    }

}
