/*
 * A ScrollViewer that ignores the arrow keys and Space, so pressing them does not scroll the
 * canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

#pragma warning disable CS1591

namespace ScanCanvas.Canvas
{
    public class ScrollViewerForCanvas : ScrollViewer
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // イベントの引き渡しをここで止める Space にも対応
            // ボタンを押した状態でカーソルキー押すと、ずれるので。            
            if ((e.Key == Key.Left) || (e.Key == Key.Right) || (e.Key == Key.Up) || (e.Key == Key.Down) || (e.Key == Key.Space))
            {
                // The event is not marked handled, so it keeps routing to the parent elements.
                return;
            }

            base.OnKeyDown(e);
        }
    }
}
