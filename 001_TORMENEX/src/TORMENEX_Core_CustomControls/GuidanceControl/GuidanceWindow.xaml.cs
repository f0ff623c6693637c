/*
 * Shows a strip of user controls as pages inside a canvas, one canvas width per page, and pages
 * through them by dragging or with prev, next and close buttons. Setting ActiveItemIndex drives
 * everything: it updates button visibility, syncs the button list selection and animates the
 * strip's Canvas.Left to minus index times width. The drag handlers capture the mouse, move the
 * strip live with damping at the ends, and on release either change the index or animate back.
 * Loaded reads ItemsSource.Count, so the source is expected to be set before the window loads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
namespace TORMENEX.CustomControls
{
    /// <summary>
    /// GuidanceWindow.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class GuidanceWindow : Window
    {
        #region Variables
        //表示領域(Canvas)の幅
        private double _width => canvas.ActualWidth;
        #endregion

        #region Properties
        /// <summary>
        /// ドラッグ開始点
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// ドラッグ終了点
        /// </summary>
        private Point _endPoint;
        /// <summary>
        /// ドラッグ中かどうかのフラグ
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// アクティブなアイテムのインデックス番号
        /// </summary>
        private int activeItemIndex;
        /// <summary>
        /// アクティブなアイテムのインデックス番号
        /// </summary>
        public int ActiveItemIndex
        {
            get => activeItemIndex;
            set
            {
                // Stored first because SetButtonStatus and SetActiveItem read the field; the
                // setter does no clamping, so callers keep the value in 0..Count-1.
                activeItemIndex = value;
                SetButtonStatus();
                SetActiveItem();
            }
        }
        /// <summary>
        /// Itemに登録するコントロールのリスト
        /// </summary>
        public ICollection<UserControl> ItemsSource
        {
            // Yields null if the assigned source is not an ICollection<UserControl>.
            get => itemStack.ItemsSource as ICollection<UserControl>;
            set
            {
                // Both lists share one source, so buttonList's SelectedIndex lines up with the
                // page index.
                itemStack.ItemsSource = value;
                buttonList.ItemsSource = value;
            }
        }
        /// <summary>
        /// ナビゲーションボタンリスト
        /// </summary>
        public ReadOnlyCollection<Button> ButtonList
        {
            // Builds a new read-only list on every call.
            get => new List<Button> { prevButton, nextButton, closeButton }.AsReadOnly();
        }
        #endregion Properties

        #region Methods
        public GuidanceWindow() => InitializeComponent();
        #region ItemEvents
        /// <summary>
        /// 指定したアクティブアイテム番号の各コントロールの状態を更新させる
        /// </summary>
        private void SetActiveItem()
        {
            SetButtonStatus();
            buttonList.SelectedIndex = ActiveItemIndex;
            // With no items the animation is skipped, but the selection is still set.
            if (ItemsSource.Count > 0)
            {
                MoveAnimation(ActiveItemIndex);
            }
        }
        /// <summary>
        /// ナビゲーションバーの状態を更新させる
        /// </summary>
        private void SetButtonStatus()
        {
            // With one item maxIndex is 0, so prev and next are hidden and close shown; with none
            // it is -1 and only next shows.
            int maxIndex = ItemsSource.Count - 1;
            prevButton.Visibility = activeItemIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
            nextButton.Visibility = activeItemIndex == maxIndex ? Visibility.Collapsed : Visibility.Visible;
            closeButton.Visibility = activeItemIndex == maxIndex ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion ItemEvents
        #region WindowEvents
        /// <summary>
        /// ローディング
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GuidanceWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (itemStack != null)
            {
                // For example a 400 wide canvas with 3 items gives a 1200 wide strip, and Left
                // -800 shows the third page.
                itemStack.Width = _width * ItemsSource.Count;//アイテムリストに登録してある数幅を決める
                Canvas.SetLeft(itemStack, 0);//アイテムリストのスタックパネルを左端に配置
                ActiveItemIndex = 0;
            }
        }
        /// <summary>
        /// ドラッグ開始処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void itemStack_DragStart(object sender, MouseEventArgs e)
        {
            // Window coordinates are used here and in DragMove and DragEnd so the X differences
            // are comparable.
            _startPoint = e.GetPosition(this);
            // Capture keeps move and release events coming when the pointer leaves the strip.
            itemStack.CaptureMouse();
            isDragging = true;
            e.Handled = true;
        }
        /// <summary>
        /// ドラッグ処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void itemStack_DragMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                double moveTo;
                var mousePoint = e.GetPosition(this);

                double diff = _startPoint.X - mousePoint.X;

                // 最初のデータで右にドラッグした場合は動きを鈍くする
                if (ActiveItemIndex == 0 && diff < 0)
                {
                    // diff is negative here; with width 400 a 200 drag gives 1 + 1 = 2, so diff
                    // becomes -100, and longer drags approach half a width.
                    diff /= 1 - 2 * diff / _width;
                }

                // 最後のデータで左にドラッグした場合は動きを鈍くする
                if (ActiveItemIndex == ItemsSource.Count - 1 && diff > 0)
                {
                    // Mirror of the first-page damping: with width 400 a 200 drag becomes 100.
                    diff /= 1 + 2 * diff / _width;
                }

                // 現在ドラッグ中のアイテムが基準位置から移動した幅 = 基準位置(X座標)＋差分
                moveTo = (_width * (double)ActiveItemIndex) + diff;

                //前回のアニメーションを破棄
                itemStack.BeginAnimation(Canvas.LeftProperty, null);

                Canvas.SetLeft(itemStack, -moveTo);

                e.Handled = true;
            }
        }
        /// <summary>
        /// ドラッグ終了処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void itemStack_DragEnd(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                // ドラッグ終了位置を取得
                _endPoint = e.GetPosition(this);

                // 開始位置と終了位置の差分を算出
                double tmpDiff = _startPoint.X - _endPoint.X;

                // 差分が100を超えたら次のデータを表示
                if (tmpDiff > 100 && ActiveItemIndex < ItemsSource.Count - 1)
                {
                    ActiveItemIndex += 1;
                }
                // 差分が-100未満なら前のデータを表示
                else if (tmpDiff < -100 && ActiveItemIndex > 0)
                {
                    ActiveItemIndex -= 1;
                }
                // それ以外は現在のデータのまま
                else
                {
                    // Snaps back from the dragged position to the current page.
                    MoveAnimation(ActiveItemIndex);
                }

                isDragging = false;
                e.Handled = true;
            }

            // Released even when no drag was in progress.
            itemStack.ReleaseMouseCapture();
        }
        #endregion WindowEvents
        #region Animation
        /// <summary>
        /// 指定したインデックスの位置にアニメーションさせて移動させる
        /// </summary>
        /// <param name="index"></param>
        private void MoveAnimation(int index)
        {
            //スタックパネルのアニメーション
            var animation = new DoubleAnimation(Canvas.GetLeft(itemStack), -(index * _width), TimeSpan.FromMilliseconds(300));
            // 20% acceleration and 20% deceleration of 300 ms give 60 ms easing at each end.
            animation.DecelerationRatio = 0.2;
            animation.AccelerationRatio = 0.2;
            // Starts from Canvas.GetLeft, the current position, and holds at the target
            // afterwards, which is why DragMove clears it.
            itemStack.BeginAnimation(Canvas.LeftProperty, animation);
        }
        #endregion Animation
        #region NavigationButtonEvents
        /// <summary>
        /// Going through the setter updates buttons and animation; hiding prev on page 0 and next
        /// on the last page keeps the index in range.
        /// </summary>
        private void prevButton_Click(object sender, RoutedEventArgs e) => ActiveItemIndex--;
        private void nextButton_Click(object sender, RoutedEventArgs e) => ActiveItemIndex++;
        /// <summary>
        /// Only reachable on the last page, where this button is visible.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e) => Close();
        #endregion NavigationButtonEvents
        #endregion Methods
    }
}
